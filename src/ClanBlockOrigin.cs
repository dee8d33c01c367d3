/*
 * Empty component with no fields or behaviour.
 */
using UnityEngine;
using NCMB;
using Google.Play.Review;

public class ClanBlockOrigin : MonoBehaviour
{
}
