using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Touch input with the mouse standing in for touch 0 when there are no touches (editor and
/// desktop). Positions are in screen pixels; the left and right halves of the screen are told
/// apart for local two-player play.
/// </summary>
public static class MobileInput
{
    public enum TouchSide
    {
        Left,
        Right
    }

    /// <summary>
    /// Where touch 0 is, or the mouse.
    /// </summary>
    public static Vector3 input_position
    {
        get { return getTouchPosition(0); }
    }

    /// <summary>
    /// The touches of this frame. Without touches, a pressed, just pressed or just released left
    /// mouse button is given as one touch at the mouse position.
    /// </summary>
    private static Touch[] getTouches()
    {
        if (Input.touchCount > 0)
        {
            return Input.touches;
        }

        Touch mouse_touch = new Touch();
        mouse_touch.position = Input.mousePosition;

        if (Input.GetMouseButtonDown(0))
        {
            mouse_touch.phase = TouchPhase.Began;
        }
        else if (Input.GetMouseButtonUp(0))
        {
            mouse_touch.phase = TouchPhase.Ended;
        }
        else if (Input.GetMouseButton(0))
        {
            mouse_touch.phase = TouchPhase.Moved;
        }
        else
        {
            return new Touch[0];
        }
        return new Touch[] { mouse_touch };
    }

    private static bool isHeld(Touch touch)
    {
        return touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
    }

    private static bool isOnSide(Touch touch, TouchSide touch_side)
    {
        bool is_on_left_half = touch.position.x < Screen.width / 2f;
        return touch_side == TouchSide.Left ? is_on_left_half : !is_on_left_half;
    }

    /// <summary>
    /// True while the touch is down, including the frame it began.
    /// </summary>
    public static bool getTouch(int touch_index = 0)
    {
        Touch[] touches = getTouches();
        return touch_index < touches.Length && isHeld(touches[touch_index]);
    }

    public static bool getTouchDown(int touch_index = 0)
    {
        Touch[] touches = getTouches();
        return touch_index < touches.Length && touches[touch_index].phase == TouchPhase.Began;
    }

    /// <summary>
    /// True on the frame the touch is lifted; with include_canceled, also when the system cancels
    /// it.
    /// </summary>
    public static bool getTouchUp(int touch_index = 0, bool include_canceled = false)
    {
        Touch[] touches = getTouches();
        if (touch_index >= touches.Length)
        {
            return false;
        }
        return touches[touch_index].phase == TouchPhase.Ended
            || (include_canceled && touches[touch_index].phase == TouchPhase.Canceled);
    }

    /// <summary>
    /// Screen position of the touch. When that touch does not exist, this is the mouse position.
    /// </summary>
    public static Vector3 getTouchPosition(int touch_index = 0)
    {
        Touch[] touches = getTouches();
        if (touch_index < touches.Length)
        {
            return touches[touch_index].position;
        }
        return Input.mousePosition;
    }

    public static Touch[] getLeftTouches()
    {
        return getSideTouches(TouchSide.Left);
    }

    public static Touch[] getRightTouches()
    {
        return getSideTouches(TouchSide.Right);
    }

    private static Touch[] getSideTouches(TouchSide touch_side)
    {
        List<Touch> side_touches = new List<Touch>();
        foreach (Touch touch in getTouches())
        {
            if (isOnSide(touch, touch_side))
            {
                side_touches.Add(touch);
            }
        }
        return side_touches.ToArray();
    }

    public static bool getLeftTouch()
    {
        return System.Array.Exists(getLeftTouches(), isHeld);
    }

    public static bool getRightTouch()
    {
        return System.Array.Exists(getRightTouches(), isHeld);
    }

    public static bool getLeftTouchDown()
    {
        return System.Array.Exists(getLeftTouches(), touch => touch.phase == TouchPhase.Began);
    }

    public static bool getRightTouchDown()
    {
        return System.Array.Exists(getRightTouches(), touch => touch.phase == TouchPhase.Began);
    }

    /// <summary>
    /// Mean screen position of the touches on one half of the screen; zero when that half has none.
    /// </summary>
    public static Vector3 getAverageTouchPosition(TouchSide touch_side)
    {
        Touch[] side_touches = getSideTouches(touch_side);
        if (side_touches.Length == 0)
        {
            return Vector3.zero;
        }

        Vector2 position_sum = Vector2.zero;
        foreach (Touch touch in side_touches)
        {
            position_sum += touch.position;
        }
        return position_sum / side_touches.Length;
    }

    /// <summary>
    /// True when the mouse or any touch is over a UI object of the current EventSystem.
    /// </summary>
    public static bool IsPointerOverUIObject()
    {
        EventSystem event_system = EventSystem.current;
        if (event_system == null)
        {
            return false;
        }

        if (Input.touchCount == 0)
        {
            return event_system.IsPointerOverGameObject();
        }
        foreach (Touch touch in Input.touches)
        {
            if (event_system.IsPointerOverGameObject(touch.fingerId))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when one of the first max_touch_count touches is within radius (world units) of a
    /// collider of the game object or its children, the touch being taken as a circle.
    /// </summary>
    public static bool isTouchingGameObject(GameObject game_object, float radius, int max_touch_count)
    {
        Touch[] touches = getTouches();
        Collider2D[] colliders = game_object.GetComponentsInChildren<Collider2D>();

        for (int x = 0; x < touches.Length && x < max_touch_count; x++)
        {
            Vector2 touch_world_position = Camera.main.ScreenToWorldPoint(touches[x].position);
            foreach (Collider2D collider_2d in colliders)
            {
                if (!collider_2d.enabled)
                {
                    continue;
                }
                Bounds bounds = collider_2d.bounds;
                Vector2 closest_point = bounds.ClosestPoint(new Vector3(touch_world_position.x, touch_world_position.y, bounds.center.z));
                if (Vector2.Distance(closest_point, touch_world_position) <= radius)
                {
                    return true;
                }
            }
        }
        return false;
    }
}
