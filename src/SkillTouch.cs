using System.Collections.Generic;
using UnityEngine;
 
/// <summary>
/// Tracks several fingers at once: a Began touch on a 2D collider sends OnTouchDown, and the Ended
/// or Canceled phase of the same finger sends OnTouchUp.
/// </summary>
public class SkillTouch : MonoBehaviour {
    // 저장소
    List<Transform> tList;
    /// <summary>
    /// Kept parallel to tList, with the same index for the same touch.
    /// </summary>
    List<int> tIdList;
    Coroutine
        routineKeyUpdate;

    public void StartInputUpdate() {
        // Stops any earlier loop first so two loops never run and double the messages.
        if(routineKeyUpdate != null) { StopCoroutine( routineKeyUpdate );}
        routineKeyUpdate = StartCoroutine( RoutineKeyUpdate() );
    }

    public void StopInputUpdate() {
        if(routineKeyUpdate != null) { StopCoroutine( routineKeyUpdate ); }
    }

    void Awake() {
        tList = new List<Transform>();
        tIdList = new List<int>();
    }

    System.Collections.IEnumerator RoutineKeyUpdate() {
        while( true ) {
            if(Input.touchCount>0) {
                for(int i=0;i<Input.touchCount;i++) {
                    Touch t = Input.GetTouch(i);
                    if(t.phase == TouchPhase.Began) {
                        RaycastHit2D h = Physics2D.Raycast(t.position,Vector2.zero,0);
                        if(h.collider!=null){
                            h.transform.SendMessage("OnTouchDown");
                            tList.Add(h.transform);
	                        tIdList.Add(t.fingerId);
                        }
                    }
                    // A touch the system cancels gets its OnTouchUp as an ended one does.
                    if(t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
                        for(int j=0;j<tIdList.Count;j++) {
                            if(tIdList[j] == t.fingerId) {
                                tList[j].SendMessage("OnTouchUp");
                                tList.RemoveAt(j);
                                tIdList.RemoveAt(j);
                                break;
                            }
                        }
                    }
                }
            }
            yield return null;
        }   
    }
}
