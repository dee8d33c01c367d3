using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Trigger around the hero that keeps the blocks inside it for Player_AI, which drops the
/// inactive ones itself.
/// </summary>
public class AI_Range : MonoBehaviour
{
    public List<Block> blockList = new List<Block>();

    void OnTriggerEnter2D(Collider2D col)
    {
        Block b = col.GetComponent<Block>();
        if (b != null && !blockList.Contains(b))
        {
            blockList.Add(b);
        }
    }

    void OnTriggerExit2D(Collider2D col)
    {
        Block b = col.GetComponent<Block>();
        if (b != null)
        {
            blockList.Remove(b);
        }
    }
}
