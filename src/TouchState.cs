/// <summary>
/// Touch status values, as InputManager.GetTouchStatus returns them (1 held, 2 released).
/// </summary>
public static class TouchState
{
    public const int TOUCH_STATE_BEGAN  = 1;
    public const int Tap                = 2;
}
