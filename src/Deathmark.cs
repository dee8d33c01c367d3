using UnityEngine;

/// <summary>
/// Marker on a child of every Damaged object; the mark is on while this object is active.
/// </summary>
public class Deathmark : MonoBehaviour
{
}
