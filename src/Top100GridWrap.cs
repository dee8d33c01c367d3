/*
 * This is a component that declares no members and adds no behaviour.
 */
using UnityEngine;

public class Top100GridWrap : MonoBehaviour
{
}
