namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Aim zoom steps.
    /// </summary>
    public enum AimZoomState
    {
        Idle,
        Zoom1,
        Zoom2,
        Zoom3,
    }
}
