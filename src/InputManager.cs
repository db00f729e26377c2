/*
 * Wraps Unity touch input for gameplay and keeps two player options, control type and vibration,
 * in PlayerPrefs. Initialize loads those options; the touch queries read Input directly on each
 * call, and most return nothing while UICamera.hoveredObject is set, so touches over the interface
 * do not steer the game. The static fields touchTime, touchPosition and touchDeltaPosition carry
 * state between calls for the delta queries.
 */
using UnityEngine;
using ControlType = CyvaNor.Declarations.Enumeration.ControlType;

/// <summary>
/// 输入管理器.
/// </summary>
public sealed class InputManager
{
    /// <summary>
    /// Time.time of the last read in GetTouchDeltaPos; with touchDeltaPosition it caches one delta
    /// per frame.
    /// </summary>
    static float touchTime = 0.0f;
    /// <summary>
    /// Last left-half touch position, the anchor GetHalfScreenCursorPos measures movement from.
    /// </summary>
    static Vector3 touchPosition = Vector3.zero;
    static Vector3 touchDeltaPosition = Vector3.zero;

    // 主角控制方式
    static ControlType inputControl = ControlType.Sensor;

    /// <summary>
    /// 设置控制类型
    /// </summary>
    public static ControlType InputControl
    {
        get { return inputControl; }
        set
        {
            // Touch is saved as 0 and any other type as 1, and Initialize turns every nonzero
            // value back into Sensor.
            inputControl = value;
            // 保存控制类型
            PlayerPrefs.SetInt("game_input_control", (value == ControlType.Touch) ? 0 : 1);
        }
    }

    /// <summary>
    /// 是否开启振动
    /// </summary>
    public static bool vibrate = true;
    /// <summary>
    /// Assigning the public field vibrate directly changes the setting without saving it; the
    /// property saves 1 or 0.
    /// </summary>
    public static bool Vibrate
    {
        get { return vibrate; }
        set
        {
            vibrate = value;
            // 保存控振动
            PlayerPrefs.SetInt("game_input_vibrate", value ? 1 : 0);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public static void Initialize()
    {
        // Both keys default to 1, so with nothing saved the game uses sensor control with
        // vibration on.
        int value = PlayerPrefs.GetInt("game_input_control", 1);
        if (value == 0)
        {
            // 触屏控制
            inputControl = ControlType.Touch;
        }
        else
        {
            // 重力控制
            inputControl = ControlType.Sensor;
        }

        value = PlayerPrefs.GetInt("game_input_vibrate", 1);
        vibrate = (value == 0) ? false : true;
    }
    
    /// <summary>
    /// 振动
    /// </summary>
    public static void OnVibrate()
    {
        // 振动提示
        if (vibrate)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// 取得按钮是否被按下
    /// </summary>
    /// <param name="button"></param>
    /// <returns></returns>
    public static int GetTouchStatus(int button)
    {
        if (UICamera.hoveredObject != null)
        {
            return 0;
        }

        int touchCount = Input.touchCount;
        // button is a touch index; the count check guards GetTouch, e.g. index 1 needs at least
        // two touches.
        if (touchCount > button)
        {
            Touch touch = Input.GetTouch(button);
            // Held phases return TouchState.TOUCH_STATE_BEGAN and release returns TouchState.Tap;
            // Canceled or no touch returns 0.
            if (touch.phase == TouchPhase.Began ||
                touch.phase == TouchPhase.Moved ||
                touch.phase == TouchPhase.Stationary)
            {
                return TouchState.TOUCH_STATE_BEGAN;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                return TouchState.Tap;
            }
        }

        return 0;
    }

    // 半屏按钮是否被按下
    public static int GetHalfScreenTouchStatus(int button)
    {
        if (UICamera.hoveredObject != null)
        {
            return 0;
        }

        // 半屏区域
        float half_width = 0.5f * Screen.width;

        int touchCount = Input.touchCount;
        // The first touch on the right half decides the result; a touch exactly at half_width
        // counts as right, e.g. x = 540 on a 1080-wide screen. Held returns 1, release
        // TouchPadTouchState.Tapped.
        for(int i = 0; i < touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            // 控制右半屏
            if (touch.position.x < half_width)
                continue;

            if ((touch.phase == TouchPhase.Began) ||
                 touch.phase == TouchPhase.Moved ||
                 touch.phase == TouchPhase.Stationary)
            {
                return 1;
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                return TouchPadTouchState.Tapped;
            }
        }

        return 0;
    }

    // 取得屏幕的触摸点
    public static bool GetTouch(int button, ref Vector3 pos)
    {
        if (UICamera.hoveredObject != null)
        {
            return false;
        }

        int touchCount = Input.touchCount;
        if (touchCount > button)
        {
            Touch touch = Input.GetTouch(button);

            // Any live phase counts; only x and y of pos are written, so its z keeps the caller's
            // value.
            if ((touch.phase != TouchPhase.Canceled) &&
                (touch.phase != TouchPhase.Ended))
            {
                pos.x = touch.position.x;
                pos.y = touch.position.y;
                return true;
            }
        }

        return false;
    }

    // 取得屏幕的松开点
    public static bool GetTouchUp(int button, ref Vector3 pos)
    {
        if (UICamera.hoveredObject != null)
        {
            return false;
        }

        int touchCount = Input.touchCount;
        if (touchCount > button)
        {
            Touch touch = Input.GetTouch(button);

            // True only in the frame the touch ends.
            if (touch.phase == TouchPhase.Ended)
            {
                pos.x = touch.position.x;
                pos.y = touch.position.y;
                return true;
            }
        }

        return false;
    }

    // 取得屏幕触摸的Delta距离
    public static Vector3 GetTouchDeltaPos()
    {
        Vector3 retPos = Vector3.zero;
        if (UICamera.hoveredObject != null)
        {
            return retPos;
        }

        int button = 0;
        int touchCount = Input.touchCount;
        if (touchCount > button)
        {
            // The first call in a frame reads the first touch's delta and stamps touchTime; later
            // calls with the same Time.time return the cached vector.
            if (touchTime != Time.time)
            {
                Touch touch = Input.GetTouch(button);
                touchDeltaPosition.x = touch.deltaPosition.x;
                touchDeltaPosition.y = touch.deltaPosition.y;

                touchTime = Time.time;
            }
            retPos = touchDeltaPosition;
        }

        return retPos;
    }

    // 取得鼠标/手指的距离
    public static Vector3 GetCursorDeltaPos(int button = 0)
    {
        Vector3 retPos = Vector3.zero;
        // Unlike the other queries, this one ignores UICamera.hoveredObject.
        int touchCount = Input.touchCount;
        if (touchCount > button)
        {
            Touch touch = Input.GetTouch(button);
            retPos.x = touch.deltaPosition.x;
            retPos.y = touch.deltaPosition.y;
        }
        return retPos;
    }

    // 取得屏幕触摸的Delta距离
    public static Vector3 GetHalfScreenCursorPos()
    {
        Vector3 retPos = Vector3.zero;

        // 半屏区域
        float half_width = 0.5f * Screen.width;

        int touchCount = Input.touchCount;
        for (int i = 0; i < touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            // 控制左半屏
            if (touch.position.x > half_width)
                continue;

            // Only the first left-half touch is used, then the loop breaks. Began sets the anchor;
            // Moved returns the offset from it and moves it, e.g. began at (100,200), moved to
            // (130,190) gives (30,-10). Other phases give zero.
            if (touch.phase == TouchPhase.Began)
            {
                touchPosition = touch.position;
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                retPos.x = touch.position.x - touchPosition.x;
                retPos.y = touch.position.y - touchPosition.y;
                touchPosition = touch.position;
            }

            break;
        }

        return retPos;
    }


    // --------------------------------------------------------
    // 取得滚动量
    public static float GetWheelScroll()
    {
        float scroll = 0;
        // Only exactly two touches yield a pinch value; any other count gives 0.
        if (Input.touchCount == 2)
        {
            //Get the two fingers
            Touch touch1 = Input.GetTouch(0);
            Touch touch2 = Input.GetTouch(1);

            //Find their positions in the last frame
            Vector2 touch1LastPos = touch1.position - touch1.deltaPosition;
            Vector2 touch2LastPos = touch2.position - touch2.deltaPosition;

            //Find the magnitude of the vector (the distance) between the touches in each frame
            float touchesPrevPosDifference = (touch1LastPos - touch2LastPos).magnitude;
            // Positive when the fingers close: a distance of 300 last frame and 250 now gives 50,
            // while spreading gives a negative value.
            float touchesCurPosDifference = (touch1.position - touch2.position).magnitude;

            //Find the difference in the distances between each frame
            scroll = touchesPrevPosDifference - touchesCurPosDifference;
        }
        return scroll;
    }
    
    /// <summary>
    /// 取得鼠标是否在屏幕内
    /// </summary>
    /// <returns></returns>
    public static bool PointInScreen(Vector3 pt)
    {
        // Edges count as outside: x = 0 or x = Screen.width returns false.
        if ((pt.x <= 0) || (pt.x >= Screen.width)
            || (pt.y <= 0) || (pt.y >= Screen.height))
        {
            return false;
        }
        return true;
    }
}
