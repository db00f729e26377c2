/// <summary>
/// On-screen touch pad status values, as InputManager.GetHalfScreenTouchStatus returns them.
/// </summary>
public static class TouchPadTouchState
{
    public const int Tapped = 2;
}
