/*
 * Turns a one-finger drag along one axis into motion of movementTarget, with optional inertia,
 * bounds, spring-back and snapping to evenly spaced slots. Update reads touches through
 * Drag_Horizontal or Drag_Vertical, which claim one finger, raycast it onto the layer and record
 * touch points and a tension value; CalculateNowIndex then derives the current slot from the
 * target's local position. LateUpdate moves the target through SlideX or SlideY, following the
 * finger during a drag and coasting on the decaying tension after release. The fields hit,
 * slideDif, slideTensionL, fingerExit and touchMoving carry state from the input step to the
 * movement step, so input is read before the target moves each frame. Slot i sits at local
 * coordinate -i * separationDistance on the drag axis.
 */
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;
public class LDrag : MonoBehaviour
{
    [SerializeField]
    private DragDirection dragDirection;
    [SerializeField]
    private DragEffect dragEffect;
    [SerializeField]
    private LDragController lDragController;
    [SerializeField]
    private bool dontRebound;
    [SerializeField]
    private bool dontOverStep;
    private Ray ray;
    /// <summary>
    /// Shared with SlideX/SlideY, which aim the dragged target at the point of the most recent
    /// successful raycast made by the input methods.
    /// </summary>
    private RaycastHit hit;
    [SerializeField]
    private LayerMask layer;

    [SerializeField]
    private Camera cam;




    /// <summary>
    /// Signed velocity estimate along the drag axis, positive when the finger moves toward lower
    /// coordinates. After release SlideX/SlideY subtract it, scaled by deltaTime, 15 and reverse,
    /// from the position, and it decays every frame.
    /// </summary>
    private float slideTensionL;

    [SerializeField]
    private Transform movementTarget;
    /// <summary>
    /// Offset between the target and the scaled touch point taken when a drag starts, so the target
    /// keeps its distance from the finger instead of jumping onto it.
    /// </summary>
    private float slideDif;
    /// <summary>
    /// True while no finger drives the drag; it selects the coasting branch in SlideX/SlideY.
    /// </summary>
    private bool fingerExit;
    /// <summary>
    /// Direction of the previous tension sample (true means toward lower coordinates); a change
    /// resets the tension to zero.
    /// </summary>
    private bool slideDirection = false;

    /// <summary>
    /// Bounds on the target's local coordinate along the drag axis, used by the clamps and the
    /// spring-back in SlideX/SlideY.
    /// </summary>
    [SerializeField]
    public float min;
    [SerializeField]
    public float max;
    /// <summary>
    /// Becomes true only after the finger passes slideTriggerDistance and the controller grants the
    /// drag; until then the target stays where it is.
    /// </summary>
    private bool touchMoving = false;

    private bool nowSlideDirection = false;
    /// <summary>
    /// Divisor for the averaged samples in TensionX/TensionY, counting down from 3 to 1.
    /// </summary>
    private int mulriple = 0;
    [SerializeField]
    private AudioClip sound;
    /// <summary>
    /// Inclusive slot range; CalculateNowIndex and FastMove keep nowIndex inside it.
    /// </summary>
    public int indexMin;
    public int indexMax;
    /// <summary>
    /// Slot spacing in local units; higher indices lie toward more negative coordinates.
    /// </summary>
    public int separationDistance;
    /// <summary>
    /// Swipe code set by FastMove: 1 and 3 advance the index (swipe toward lower x or y), 2 and 4
    /// step it back, 0 means no swipe.
    /// </summary>
    private int draggingDirection;
    /// <summary>
    /// Local position that FastMove mode eases toward after release.
    /// </summary>
    private Vector3 fastMovePosition;
    /// <summary>
    /// Current slot, written by CalculateNowIndex, FastMove and both SetNowIndex methods.
    /// </summary>
    public int nowIndex;
    private int startTouchIndex;
    /// <summary>
    /// Slot last found by CalculateNowIndex; it changes only there, so an index set elsewhere
    /// survives until the rounded position yields a slot different from this one.
    /// </summary>
    private int oldIndex;

    /// <summary>
    /// Tension injected by PlayDragTipsAnimation to start the hint motion.
    /// </summary>
    public float tension;
    /// <summary>
    /// Inspector effect captured in Awake; Restore puts it back after the hint animation.
    /// </summary>
    private DragEffect originDragEffect;
    private Vector3 movementTargetPosition = Vector3.zero;
    /// <summary>
    /// Seconds after the hint tension is applied before Restore runs.
    /// </summary>
    [SerializeField]
    private float restoreTime;





    /// <summary>
    /// The decay in SlideX/SlideY removes exactly this much tension per second, a linear rather
    /// than exponential slowdown.
    /// </summary>
    [SerializeField]
    private float inertiaAttenuationSpeed = 0.7f;//惯性消耗速度
    /// <summary>
    /// Scales finger displacement into target displacement and scales the computed tension.
    /// </summary>
    [SerializeField]
    private float slideMultiplier = 1;
    /// <summary>
    /// Multiplies touch coordinates and the coasting step; -1 makes the target move opposite to the
    /// finger.
    /// </summary>
    [SerializeField]
    private int reverse = 1;//去反向
    /// <summary>
    /// Two-deep history of touch points for TensionX/TensionY, zeroed on release; a zero coordinate
    /// here is counted as an empty slot.
    /// </summary>
    private Vector3 oldPosition = Vector3.zero;
    private Vector3 ooldPosition = Vector3.zero;

    /// <summary>
    /// Distance along the drag axis the finger must move from the last recorded point before a drag
    /// is requested.
    /// </summary>
    [SerializeField]
    private float slideTriggerDistance = 0.05f;

    /// <summary>
    /// Stored in slideTouchIDMark while no finger is tracked, so one finger at a time drives the
    /// drag.
    /// </summary>
    private const int slideTouchIDMarkIdle = 99;
    private int slideTouchIDMark = slideTouchIDMarkIdle;
    private Vector3 startSlideTouchPosition = Vector3.zero;
    private Vector3 nowSlideTouchPosition = Vector3.zero;
    /// <summary>
    /// Minimum total swipe along the axis for FastMove to step one slot when the drag itself did
    /// not change the slot.
    /// </summary>
    private float fastMoveTriggerDistance = 0.05f;

    /// <summary>
    /// In InertiaAndSpringAndCenter mode, once coasting tension drops below this it is zeroed and
    /// the target eases into its slot.
    /// </summary>
    [SerializeField]
    private float lerpToCenterMinSlideTensionL = 0.05f;


    private void Awake()
    {
        slideTensionL = 0f;
        fingerExit = true;
        // Seeds the FastMove destination with the starting local position so LerpToPosition leaves
        // the non-drag axes where they began; movementTarget must be assigned by now.
        fastMovePosition = movementTarget.localPosition;
        originDragEffect = dragEffect;
    }
    /// <summary>
    /// Reads input and updates tension before LateUpdate moves the target; CalculateNowIndex then
    /// derives the slot from the position left by the previous LateUpdate.
    /// </summary>
    private void Update()
    {
        if (dragDirection == DragDirection.Horizontal)
        {
            Drag_Horizontal();
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            Drag_Vertical();
        }
        CalculateNowIndex();
    }
    private void LateUpdate()
    {
        if (dragDirection == DragDirection.Horizontal)
        {
            SlideX();
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            SlideY();
        }
        // A frame with no touches forces the released state and frees the tracked finger, covering
        // an end phase that was missed or whose final raycast hit nothing.
        if (Input.touchCount == 0)
        {
            fingerExit = true;
            slideTouchIDMark = slideTouchIDMarkIdle;
        }
    }

    /// <summary>
    /// Scans every touch this frame, but only the finger claimed on Began, while none is tracked
    /// and its ray hits the layer, drives the drag; other fingers are ignored.
    /// </summary>
    private void Drag_Horizontal()
    {
        for (int a = 0; a < Input.touchCount; a++)
        {
            if (Input.touches[a].phase == TouchPhase.Began)
            {
                if (slideTouchIDMark == slideTouchIDMarkIdle)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        slideTouchIDMark = Input.touches[a].fingerId;
                        startTouchIndex = nowIndex;
                        startSlideTouchPosition = hit.point;
                        nowSlideTouchPosition = hit.point;
                        // Zeroing tension and clearing fingerExit stop any coasting as soon as the
                        // finger lands.
                        slideTensionL = 0;
                        fingerExit = false;
                        movementTargetPosition = movementTarget.position;
                        // Precedence makes this the target x minus the scaled touch x. Example:
                        // target x 2, touch x 0.5, reverse 1, slideMultiplier 1 gives 1.5, and a
                        // later touch at 0.8 aims the target at 2.3.
                        slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                    }
                }
            }
            else if (Input.touches[a].phase == TouchPhase.Moved)
            {
                if (Input.touches[a].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (touchMoving == false)
                        {
                            // Measured from the last recorded point, which stays the touch-down
                            // point until the drag is granted.
                            if (Mathf.Abs(nowSlideTouchPosition.x - hit.point.x) > slideTriggerDistance)
                            {
                                if (lDragController)
                                {
                                    if (lDragController.RequestHorizontalDragging())
                                    {
                                        touchMoving = true;
                                        movementTargetPosition = movementTarget.position;
                                        // Recomputed from the current touch so the trigger
                                        // distance already travelled does not make the target
                                        // jump.
                                        slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                                    }
                                }
                            }
                        }

                        if (touchMoving == true)
                        {
                            // Tension is computed before the history shifts, because TensionX
                            // reads oldPosition and ooldPosition as the two points preceding
                            // nowSlideTouchPosition.
                            TensionX(nowSlideTouchPosition.x, hit.point.x);

                            ooldPosition = oldPosition;
                            oldPosition = nowSlideTouchPosition;
                            nowSlideTouchPosition = hit.point;
                        }
                    }
                }
            }
            else if (Input.touches[a].phase == TouchPhase.Ended || Input.touches[a].phase == TouchPhase.Canceled)
            {
                if (Input.touches[a].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        // One last sample so the coasting velocity reflects the final movement.
                        if (touchMoving == true)
                        {
                            TensionX(nowSlideTouchPosition.x, hit.point.x);
                        }

                        // The finger is freed here only if this raycast hits; otherwise LateUpdate
                        // frees it once no touches remain.
                        slideTouchIDMark = slideTouchIDMarkIdle;
                        if (lDragController)
                        {
                            lDragController.isHorizontalDragging = false;
                        }
                    }

                    // Runs whether or not the final raycast hit, using the last recorded touch
                    // point.
                    if (dragEffect == DragEffect.FastMove)
                    {
                        FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
                    }
                    fingerExit = true;
                    touchMoving = false;

                    // Cleared history makes the first samples of the next drag average fewer
                    // points.
                    oldPosition = Vector3.zero;
                    ooldPosition = Vector3.zero;
                }
            }
        }
    }
    /// <summary>
    /// Estimates the finger's speed along x from up to three recent points. Equal positions count
    /// as false, the same as a move toward higher x. A direction change only records the new
    /// direction and zeroes the tension, so reversals start from rest. Otherwise oldPos is averaged
    /// with the non-zero history points and newPosition is subtracted. Example: history 1.0 and
    /// 1.1, oldPos 1.2, newPosition 1.3 gives 3.3 / 3 - 1.3 = -0.2 times slideMultiplier; with both
    /// history points zero the divisor is 1 and the result is oldPos - newPosition.
    /// </summary>
    private void TensionX(float oldPos, float newPosition)
    {
        nowSlideDirection = false;
        mulriple = 3;
        if (oldPos - newPosition < 0)
        {
            nowSlideDirection = false;

        }
        else if (oldPos - newPosition > 0)
        {

            nowSlideDirection = true;
        }

        if (nowSlideDirection != slideDirection)
        {
            slideDirection = nowSlideDirection;
            slideTensionL = 0;
        }
        else
        {
            // History is zeroed on release, so a zero coordinate drops out of the divisor while
            // adding nothing to the sum.
            if (ooldPosition.x == 0)
            {
                mulriple--;
            }
            if (oldPosition.x == 0)
            {
                mulriple--;
            }
            slideTensionL = ((ooldPosition.x + oldPosition.x + (oldPos)) / mulriple - newPosition) * slideMultiplier;
        }
    }
    /// <summary>
    /// Moves the target once per frame: coasting on slideTensionL, or easing to fastMovePosition,
    /// when released; following the finger during a granted drag; leaving it still between
    /// touch-down and the grant. It then applies the per-effect rules that decay or clear the
    /// tension and clamp or center the target.
    /// </summary>
    private void SlideX()
    {
        Vector3 targetPos = Vector3.zero;
        if (fingerExit)
        {
            if (dragEffect == DragEffect.FastMove)
            {
                LerpToPosition();
            }
            else
            {
                targetPos = movementTarget.position;
                // Example: tension -0.2, deltaTime 0.02 and reverse 1 move x by +0.06 this frame,
                // continuing the finger's last direction.
                targetPos.x -= slideTensionL * Time.deltaTime * 15 * reverse;
                movementTarget.position = targetPos;

                //防止回弹
                if (movementTarget.localPosition.x < min || movementTarget.localPosition.x > max)
                {
                    // Outside the bounds the tension is dropped and x covers deltaTime * 10 of the
                    // gap to the nearest bound each frame, a soft spring-back rather than a hard
                    // stop.
                    slideTensionL = 0;
                    targetPos = movementTarget.localPosition;
                    targetPos.x = Mathf.Lerp(targetPos.x, targetPos.x < min ? min : (targetPos.x > max ? max : targetPos.x), Time.deltaTime * 10);
                    movementTarget.localPosition = targetPos;
                }
            }

        }
        else if (touchMoving == true)
        {
            // Trades the spring-back for a hard clamp while dragging.
            if (dontOverStep == true)
            {
                targetPos = movementTarget.position;
                // Eases toward the finger-aligned goal instead of snapping, covering deltaTime *
                // 10 of the gap per frame.
                targetPos.x = Mathf.Lerp(targetPos.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = targetPos;

                //防止过界
                targetPos = movementTarget.localPosition;
                targetPos.x = targetPos.x < min ? min : (targetPos.x > max ? max : targetPos.x);
                movementTarget.localPosition = targetPos;
            }
            else
            {
                targetPos = movementTarget.position;
                targetPos.x = Mathf.Lerp(targetPos.x, hit.point.x * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = targetPos;
            }
        }

        // Runs in every state, including mid-drag, where TensionX rewrites the tension on each
        // move.
        if (dragEffect == DragEffect.Inertia)
        {
            //防止回弹
            if (movementTarget.localPosition.x <= min || movementTarget.localPosition.x >= max)
            {
                // Inertia mode stops dead at the bounds: tension is zeroed and the position
                // hard-clamped, and because the test uses <= and >=, sitting exactly on a bound
                // also clears the tension.
                slideTensionL = 0;
                targetPos = movementTarget.localPosition;
                targetPos.x = targetPos.x < min ? min : (targetPos.x > max ? max : targetPos.x);
                movementTarget.localPosition = targetPos;
            }
            else
            {
                // Lerp clamps its factor to 1, so this takes inertiaAttenuationSpeed * deltaTime
                // off the magnitude and stops at zero. Example: tension 0.7, speed 0.7 and
                // deltaTime 0.02 lose 0.014 per frame and stop after 50 frames.
                slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
                // Zero tension makes the factor 0 / 0, which is NaN, so the result is reset to
                // zero.
                if (float.IsNaN(slideTensionL))
                {
                    slideTensionL = 0;
                }
            }
        }
        else if (dragEffect == DragEffect.InertiaAndSpring)
        {
            // Same decay without bounds handling; the spring-back in the released branch brings
            // the target back inside.
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
            if (float.IsNaN(slideTensionL))
            {
                slideTensionL = 0;
            }
        }
        else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
        {
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
            if (float.IsNaN(slideTensionL))
            {
                slideTensionL = 0;
            }
            // Centering waits for release and for the coasting to slow below the threshold, then
            // eases toward the slot CalculateNowIndex picked.
            if (fingerExit)
            {
                if (Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
                {
                    slideTensionL = 0;
                    LerpToCenter();
                }
            }
        }
    }

    /// <summary>
    /// Mirror of Drag_Horizontal on y, requesting a vertical drag from the controller and clearing
    /// its vertical flag on release.
    /// </summary>
    private void Drag_Vertical()
    {
        for (int a = 0; a < Input.touchCount; a++)
        {
            if (Input.touches[a].phase == TouchPhase.Began)
            {
                if (slideTouchIDMark == slideTouchIDMarkIdle)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        slideTouchIDMark = Input.touches[a].fingerId;
                        startTouchIndex = nowIndex;
                        startSlideTouchPosition = hit.point;
                        nowSlideTouchPosition = hit.point;
                        slideTensionL = 0;
                        fingerExit = false;
                        movementTargetPosition = movementTarget.position;
                        slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                    }
                }
            }
            else if (Input.touches[a].phase == TouchPhase.Moved)
            {
                if (Input.touches[a].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (touchMoving == false)
                        {
                            if (Mathf.Abs(nowSlideTouchPosition.y - hit.point.y) > slideTriggerDistance)
                            {
                                if (lDragController)
                                {
                                    if (lDragController.RequestVerticalDragging())
                                    {
                                        touchMoving = true;
                                        movementTargetPosition = movementTarget.position;
                                        slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                                    }
                                }
                            }
                        }

                        if (touchMoving == true)
                        {
                            TensionY(nowSlideTouchPosition.y, hit.point.y);
                            ooldPosition = oldPosition;
                            oldPosition = nowSlideTouchPosition;
                            nowSlideTouchPosition = hit.point;
                        }
                    }

                }
            }
            else if (Input.touches[a].phase == TouchPhase.Ended || Input.touches[a].phase == TouchPhase.Canceled)
            {
                if (Input.touches[a].fingerId == slideTouchIDMark)
                {
                    ray = cam.ScreenPointToRay(Input.touches[a].position);
                    if (Physics.Raycast(ray, out hit, 1000, layer))
                    {
                        if (touchMoving == true)
                        {
                            TensionY(nowSlideTouchPosition.y, hit.point.y);
                        }

                        slideTouchIDMark = slideTouchIDMarkIdle;
                        if (lDragController)
                        {
                            lDragController.isVerticalDragging = false;
                        }
                    }

                    if (dragEffect == DragEffect.FastMove)
                    {
                        FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
                    }
                    fingerExit = true;
                    touchMoving = false;

                    oldPosition = Vector3.zero;
                    ooldPosition = Vector3.zero;
                }
            }
        }
    }
    /// <summary>
    /// Same estimate as TensionX on y coordinates; true means the finger moved toward lower y.
    /// </summary>
    private void TensionY(float oldPos, float newPosition)
    {
        nowSlideDirection = false;
        mulriple = 3;
        if (oldPos - newPosition < 0)
        {
            nowSlideDirection = false;

        }
        else if (oldPos - newPosition > 0)
        {

            nowSlideDirection = true;
        }

        if (nowSlideDirection != slideDirection)
        {
            slideDirection = nowSlideDirection;
            slideTensionL = 0;
        }
        else
        {
            if (ooldPosition.y == 0)
            {
                mulriple--;
            }
            if (oldPosition.y == 0)
            {
                mulriple--;
            }
            slideTensionL = ((ooldPosition.y + oldPosition.y + (oldPos)) / mulriple - newPosition) * slideMultiplier;
        }
    }
    /// <summary>
    /// Mirror of SlideX on y, with the same coasting, clamping, decay and centering rules and the
    /// same 15 and 10 factors.
    /// </summary>
    private void SlideY()
    {
        Vector3 targetPos = Vector3.zero;
        if (fingerExit)
        {
            if (dragEffect == DragEffect.FastMove)
            {
                LerpToPosition();
            }
            else
            {
                targetPos = movementTarget.position;
                targetPos.y -= slideTensionL * Time.deltaTime * 15 * reverse;//反向
                movementTarget.position = targetPos;

                //防止回弹
                if (movementTarget.localPosition.y < min || movementTarget.localPosition.y > max)
                {
                    slideTensionL = 0;
                    targetPos = movementTarget.localPosition;
                    targetPos.y = Mathf.Lerp(targetPos.y, targetPos.y < min ? min : (targetPos.y > max ? max : targetPos.y), Time.deltaTime * 10);
                    movementTarget.localPosition = targetPos;
                }
            }

        }
        else if (touchMoving == true)
        {
            if (dontOverStep == true)
            {
                targetPos = movementTarget.position;
                targetPos.y = Mathf.Lerp(targetPos.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = targetPos;

                //防止过界
                targetPos = movementTarget.localPosition;
                targetPos.y = targetPos.y < min ? min : (targetPos.y > max ? max : targetPos.y);
                movementTarget.localPosition = targetPos;
            }
            else
            {
                targetPos = movementTarget.position;
                targetPos.y = Mathf.Lerp(targetPos.y, hit.point.y * reverse * slideMultiplier + slideDif, Time.deltaTime * 10);
                movementTarget.position = targetPos;
            }
        }

        if (dragEffect == DragEffect.Inertia)
        {
            //防止回弹
            if (movementTarget.localPosition.y <= min || movementTarget.localPosition.y >= max)
            {
                slideTensionL = 0;
                targetPos = movementTarget.localPosition;
                targetPos.y = targetPos.y < min ? min : (targetPos.y > max ? max : targetPos.y);
                movementTarget.localPosition = targetPos;
            }
            else
            {
                slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
                if (float.IsNaN(slideTensionL))
                {
                    slideTensionL = 0;
                }
            }
        }
        else if (dragEffect == DragEffect.InertiaAndSpring)
        {
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
            if (float.IsNaN(slideTensionL))
            {
                slideTensionL = 0;
            }
        }
        else if (dragEffect == DragEffect.InertiaAndSpringAndCenter)
        {
            slideTensionL = Mathf.Lerp(slideTensionL, 0, inertiaAttenuationSpeed * Time.deltaTime / Mathf.Abs(slideTensionL));
            if (float.IsNaN(slideTensionL))
            {
                slideTensionL = 0;
            }
            if (fingerExit)
            {
                if (Mathf.Abs(slideTensionL) < lerpToCenterMinSlideTensionL)
                {
                    slideTensionL = 0;
                    LerpToCenter();
                }
            }
        }


    }

    /// <summary>
    /// Chooses the slot FastMove mode eases to after release. If the drag left nowIndex unchanged,
    /// a swipe longer than fastMoveTriggerDistance steps one slot: toward lower coordinates
    /// advances the index, toward higher ones steps it back, capped by indexMax and indexMin. If
    /// the drag already crossed into another slot, that slot is kept. Example: separationDistance
    /// 10, nowIndex 2 and a swipe toward lower x give nowIndex 3 and fastMovePosition.x -30.
    /// </summary>
    public void FastMove(int startIndex, int endIndex, Vector3 startTouchPosition, Vector3 endTouchPosition)
    {
        draggingDirection = 0;
        if (startIndex == endIndex)
        {
            if (dragDirection == DragDirection.Horizontal)
            {
                if (Mathf.Abs(startTouchPosition.x - endTouchPosition.x) > fastMoveTriggerDistance)
                {
                    // Compares the field nowSlideTouchPosition rather than the endTouchPosition
                    // argument; every call here passes that same field.
                    if (nowSlideTouchPosition.x < startTouchPosition.x)
                    {
                        draggingDirection = 1;
                    }
                    else if (nowSlideTouchPosition.x > startTouchPosition.x)
                    {
                        draggingDirection = 2;
                    }
                }
            }
            else if (dragDirection == DragDirection.Vertical)
            {
                if (Mathf.Abs(startTouchPosition.y - endTouchPosition.y) > fastMoveTriggerDistance)
                {
                    if (nowSlideTouchPosition.y < startTouchPosition.y)
                    {
                        draggingDirection = 3;
                    }
                    else if (nowSlideTouchPosition.y > startTouchPosition.y)
                    {
                        draggingDirection = 4;
                    }
                }
            }
            if (draggingDirection == 1)
            {
                // The assignment inside the conditional both increments and yields the new index;
                // at indexMax the index stays as it is.
                nowIndex = nowIndex >= indexMax ? nowIndex : (nowIndex += 1);
                fastMovePosition.x = -(nowIndex) * separationDistance;
            }
            else if (draggingDirection == 2)
            {
                nowIndex = nowIndex <= indexMin ? nowIndex : (nowIndex -= 1);
                fastMovePosition.x = -(nowIndex) * separationDistance;
            }
            else if (draggingDirection == 3)
            {
                nowIndex = nowIndex >= indexMax ? nowIndex : (nowIndex += 1);
                fastMovePosition.y = -(nowIndex) * separationDistance;


            }
            else if (draggingDirection == 4)
            {
                nowIndex = nowIndex <= indexMin ? nowIndex : (nowIndex -= 1);
                fastMovePosition.y = -(nowIndex) * separationDistance;
            }
        }
        else
        {
            if (dragDirection == DragDirection.Horizontal)
            {
                fastMovePosition.x = -(nowIndex) * separationDistance;
            }
            else if (dragDirection == DragDirection.Vertical)
            {
                fastMovePosition.y = -(nowIndex) * separationDistance;
            }
        }
    }
    /// <summary>
    /// Eases the whole local position toward fastMovePosition at deltaTime * 10 per frame.
    /// </summary>
    private void LerpToPosition()
    {
        movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, fastMovePosition, Time.deltaTime * 10);
    }
    /// <summary>
    /// Rounds the axis coordinate to the nearest slot and clamps it to [indexMin, indexMax].
    /// Example: local x -26 with separationDistance 10 gives 2.6, rounded to 3. The sound plays
    /// only when the slot differs from the last one found here, so each crossing sounds once.
    /// </summary>
    public void CalculateNowIndex()
    {
        int slideTriggerIndex = Mathf.RoundToInt((dragDirection == DragDirection.Vertical ? movementTarget.localPosition.y : movementTarget.localPosition.x) / -separationDistance);
        slideTriggerIndex = slideTriggerIndex < indexMin ? indexMin : (slideTriggerIndex > indexMax ? indexMax : slideTriggerIndex);
        if (slideTriggerIndex != oldIndex)
        {
            nowIndex = slideTriggerIndex;
            oldIndex = nowIndex;

            if (sound)
            {
                AudioSource.PlayClipAtPoint(sound, transform.position);
            }
        }
    }
    /// <summary>
    /// Eases the drag axis toward nowIndex's slot at deltaTime * 5 per frame, keeping the other two
    /// coordinates; SlideX/SlideY call it every frame while the centering condition holds.
    /// </summary>
    public void LerpToCenter()
    {
        Vector3 pos = dragDirection == DragDirection.Vertical
            ? new Vector3(movementTarget.localPosition.x, nowIndex * -separationDistance, movementTarget.localPosition.z)
            : new Vector3(nowIndex * -separationDistance, movementTarget.localPosition.y, movementTarget.localPosition.z);
        movementTarget.localPosition = Vector3.Lerp(movementTarget.localPosition, pos, Time.deltaTime * 5);
    }
    /// <summary>
    /// Left-button counterpart of Drag_Horizontal: press records the start, hold runs the same
    /// trigger, tension and history steps, release runs the same end logic. No finger ID is claimed
    /// on press.
    /// </summary>
    private void MouseDraw_Horizontal()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                startTouchIndex = nowIndex;
                startSlideTouchPosition = hit.point;
                nowSlideTouchPosition = hit.point;
                slideTensionL = 0;
                fingerExit = false;
                movementTargetPosition = movementTarget.position;
                slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;

            }
        }
        else if (Input.GetMouseButton(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving == false)
                {
                    if (Mathf.Abs(nowSlideTouchPosition.x - hit.point.x) > slideTriggerDistance)
                    {
                        if (lDragController)
                        {
                            if (lDragController.RequestHorizontalDragging())
                            {
                                touchMoving = true;
                                movementTargetPosition = movementTarget.position;
                                slideDif = movementTarget.position.x - hit.point.x * reverse * slideMultiplier;
                            }
                        }
                    }
                }
                if (touchMoving == true)
                {
                    TensionX(nowSlideTouchPosition.x, hit.point.x);
                    ooldPosition = oldPosition;
                    oldPosition = nowSlideTouchPosition;
                    nowSlideTouchPosition = hit.point;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving == true)
                {
                    TensionX(nowSlideTouchPosition.x, hit.point.x);
                }
                if (lDragController)
                {
                    lDragController.isHorizontalDragging = false;
                }
            }
            if (dragEffect == DragEffect.FastMove)
            {
                FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
            }
            fingerExit = true;
            touchMoving = false;
            oldPosition = Vector3.zero;
            ooldPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// Same left-button handling on y with vertical requests.
    /// </summary>
    private void MouseDraw_Vertical()
    {
        if (Input.GetMouseButtonDown(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                startTouchIndex = nowIndex;
                startSlideTouchPosition = hit.point;
                nowSlideTouchPosition = hit.point;
                slideTensionL = 0;
                fingerExit = false;
                movementTargetPosition = movementTarget.position;
                slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
            }
        }
        else if (Input.GetMouseButton(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving == false)
                {
                    if (Mathf.Abs(nowSlideTouchPosition.y - hit.point.y) > slideTriggerDistance)
                    {
                        if (lDragController)
                        {
                            if (lDragController.RequestVerticalDragging())
                            {
                                touchMoving = true;
                                movementTargetPosition = movementTarget.position;
                                slideDif = movementTarget.position.y - hit.point.y * reverse * slideMultiplier;
                            }
                        }
                    }
                }
                if (touchMoving == true)
                {
                    TensionY(nowSlideTouchPosition.y, hit.point.y);
                    ooldPosition = oldPosition;
                    oldPosition = nowSlideTouchPosition;
                    nowSlideTouchPosition = hit.point;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            ray = cam.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 1000, layer))
            {
                if (touchMoving == true)
                {
                    TensionY(nowSlideTouchPosition.y, hit.point.y);
                }

                slideTouchIDMark = slideTouchIDMarkIdle;
                if (lDragController)
                {
                    lDragController.isVerticalDragging = false;
                }
            }

            if (dragEffect == DragEffect.FastMove)
            {
                FastMove(startTouchIndex, nowIndex, startSlideTouchPosition, nowSlideTouchPosition);
            }
            fingerExit = true;
            touchMoving = false;
            oldPosition = Vector3.zero;
            ooldPosition = Vector3.zero;
        }
    }
    /// <summary>
    /// Jumps straight to a slot: the local position becomes the slot on the drag axis with the
    /// other two coordinates set to 0, and fastMovePosition is aligned so FastMove mode stays
    /// there. oldIndex is left alone, so the next CalculateNowIndex plays the sound if the slot
    /// differs from the last one it found.
    /// </summary>
    public void SetNowIndex(int index)
    {
        switch (dragDirection)
        {
            case DragDirection.Horizontal:
                movementTarget.localPosition = new Vector3(index * -separationDistance, 0, 0);
                fastMovePosition.x = -index * separationDistance;
                break;
            case DragDirection.Vertical:
                movementTarget.localPosition = new Vector3(0, index * -separationDistance, 0);
                fastMovePosition.y = -index * separationDistance;
                break;
        }
        nowIndex = index;
    }
    /// <summary>
    /// Changes only the index, which LerpToCenter reads; position, fastMovePosition and oldIndex
    /// are untouched.
    /// </summary>
    public void SetNowIndex_Animation(int index)
    {
        nowIndex = index;
    }
    /// <summary>
    /// Offsets the target 0.49 of a slot toward index 1, just short of halfway so CalculateNowIndex
    /// still rounds to slot 0. Example: separationDistance 10 puts it at -4.9, which rounds to slot
    /// 0. The other coordinates are set to 0.
    /// </summary>
    public void DragTips()
    {
        if (dragDirection == DragDirection.Horizontal)
        {
            movementTarget.localPosition = new Vector3(-separationDistance * 0.49f, 0, 0);
        }
        else if (dragDirection == DragDirection.Vertical)
        {
            movementTarget.localPosition = new Vector3(0, -separationDistance * 0.49f, 0);
        }
    }
    /// <summary>
    /// Coroutine to start with StartCoroutine that plays a hint: it switches to
    /// InertiaAndSpringAndCenter, snaps to slot 0, waits delay seconds, then sets slideTensionL to
    /// tension so the released-state coasting moves the target and, once the tension decays,
    /// centers it again. Restore is scheduled restoreTime seconds later, and a pending Restore is
    /// cancelled first so a repeated hint is not cut short.
    /// </summary>
    public IEnumerator PlayDragTipsAnimation(float delay)
    {
        dragEffect = DragEffect.InertiaAndSpringAndCenter;

        SetNowIndex(0);

        yield return new WaitForSeconds(delay);

        slideTensionL = tension;

        CancelInvoke("Restore");
        Invoke("Restore", restoreTime);
    }
    /// <summary>
    /// Invoked by name from PlayDragTipsAnimation; puts back the inspector effect and stops any
    /// remaining coast.
    /// </summary>
    private void Restore()
    {
        dragEffect = originDragEffect;
        slideTensionL = 0;
    }
}
