/*
 * Shows a number that pops in large and shrinks. SetText writes the digits, sets the scale to 3
 * and restarts the shrink coroutine, which eases the scale 30% toward 0.9 each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CountDownText : MonoBehaviour {
    /// <summary>
    /// Assigned in SetText, which must run before the coroutine reads it.
    /// </summary>
    Transform transform;
    Coroutine routineAnim;
    private Text uiNumber;

    Vector3 big = Vector3.one * 3;
    Vector3 target = Vector3.one * 0.9f;

    private void Awake()
    {
        uiNumber = GetComponent<Text>();
    }

    public void SetText(int n)
    {
        transform = GetComponent<Transform>();
        uiNumber.text = n.ToString();

        transform.localScale = big;

        if (routineAnim != null)
        {
            StopCoroutine(routineAnim);
        }

        routineAnim = StartCoroutine(RoutineAnim());
    }
    
    /// <summary>
    /// From 3 the scale runs 2.37, 1.93, 1.62 and so on, and falls below 1 after nine frames at
    /// about 0.985, so it never reaches 0.9.
    /// </summary>
    IEnumerator RoutineAnim()
    {
        while(transform.localScale.x >= 1)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, target, 0.3f);
            yield return null;
        }
    }
}
