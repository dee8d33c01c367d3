/*
 * Turns one finger's horizontal position into a Left, Middle or Right direction for a virtual
 * stick, and reports only changes to the IJoystickReceiver taken from MainManager.Instance in
 * Awake. StartInputUpdate runs a per-frame coroutine. While nothing is held, it waits for a touch
 * to begin in the lower-left corner and remembers that finger. While a finger is held, it follows
 * that finger and releases on end or cancel, and between presses the ball eases back to the
 * centre.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

namespace Joystick
{
    public class JoystickHelper : MonoBehaviour
    {
        public enum Direction
        {
            Left,
            Middle,
            Right
        }

        public Image joystickBar;
        public Image joystickBall;

        bool isDown;
        int fingerId;

        IJoystickReceiver receiver;
        Coroutine routineKeyUpdate;
        Direction dir = Direction.Middle;

        public bool IsDown { get { return isDown; } }
        public Direction Dir { get { return dir; } }
		

        void Awake()
        {
            receiver = MainManager.Instance;
        }

        public void StartInputUpdate()
        {
            if (routineKeyUpdate != null)
                StopCoroutine(routineKeyUpdate);
            routineKeyUpdate = StartCoroutine(RoutineKeyUpdate());
        }

        /// <summary>
        /// Leaves isDown, dir and the ball as they were, so a later StartInputUpdate carries on
        /// with the same press state.
        /// </summary>
        public void StopInputUpdate()
        {
            if (routineKeyUpdate != null)
                StopCoroutine(routineKeyUpdate);
        }

        IEnumerator RoutineKeyUpdate()
        {
            while (true)
            {
                if (!isDown)
                {
                    for (int i = 0; i < Input.touchCount; ++i)
                    {
                        Touch t = Input.GetTouch(i);

                        // The corner test uses raw screen pixels, x below 400 and y below 250.
                        // Only a touch in its Began phase counts, so a finger sliding in while
                        // already down is ignored.
                        if(t.position.x < 400)
                        {
                            if(t.position.y < 250)
                            {
                                if (t.phase == TouchPhase.Began)
                                {
                                    // Screen pixels set as a world position line the ball up with
                                    // the finger only when the canvas's world units are pixels.
                                    // The next two lines clamp the anchored x to -100..100 and
                                    // zero y, so an x of 140 becomes 100.
                                    joystickBall.transform.position = t.position;
                                    joystickBall.rectTransform.anchoredPosition = new Vector2(Mathf.Max(joystickBall.rectTransform.anchoredPosition.x, -100), 0);
                                    joystickBall.rectTransform.anchoredPosition = new Vector2(Mathf.Min(joystickBall.rectTransform.anchoredPosition.x, 100), 0);
                                    fingerId = t.fingerId;
                                    isDown = true;
                                    // Zero counts as Left, since any x of 0 or below takes the
                                    // else branch; the receiver is called only when dir changes.
                                    if (joystickBall.rectTransform.anchoredPosition.x > 0)
                                    {
                                        if (dir != Direction.Right)
                                            receiver.OnRight();
                                        dir = Direction.Right;
                                    }
                                    else
                                    {
                                        if (dir != Direction.Left)
                                            receiver.OnLeft();
                                        dir = Direction.Left;
                                    }
                                    // Stops at the first touch that qualifies, so a second finger
                                    // in the corner on the same frame is not taken.
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Input.touchCount; ++i)
                    {
                        Touch t = Input.GetTouch(i);

                        // Stationary touches match neither branch, so the ball stays put while the
                        // finger rests.
                        if (t.phase == TouchPhase.Moved)
                        {
                            if(fingerId == t.fingerId)
                            {
                                joystickBall.transform.position = t.position;
                                joystickBall.rectTransform.anchoredPosition = new Vector2(Mathf.Max(joystickBall.rectTransform.anchoredPosition.x, -100), 0);
                                joystickBall.rectTransform.anchoredPosition = new Vector2(Mathf.Min(joystickBall.rectTransform.anchoredPosition.x, 100), 0);
                                if (joystickBall.rectTransform.anchoredPosition.x > 0)
                                {
                                    if (dir != Direction.Right)
                                        receiver.OnRight();
                                    dir = Direction.Right;
                                }
                                else
                                {
                                    if (dir != Direction.Left)
                                        receiver.OnLeft();
                                    dir = Direction.Left;
                                }
                                break;
                            }
                        }
                        else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                        {
                            // A touch the system cancels releases the stick as an ended one does.
                            if(fingerId == t.fingerId)
                            {
                                // Release also reports Middle once, and the check below starts
                                // easing the ball back on this same frame.
                                isDown = false;
                                if (dir != Direction.Middle)
									receiver.OnMiddle();
                                dir = Direction.Middle;
                            }
                        }
                    }
                }

                if(!isDown)
                {
                    // Closes a quarter of the gap each frame: an x of 100 becomes 75, then 56.25,
                    // so it nears zero without reaching it exactly.
                    joystickBall.rectTransform.anchoredPosition = Vector2.Lerp(joystickBall.rectTransform.anchoredPosition, Vector2.zero, 0.25f);
                }

                yield return null;
            }
        }
    }
}
