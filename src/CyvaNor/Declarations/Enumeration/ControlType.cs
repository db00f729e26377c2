namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Input control. OnScreen is the on-screen touch pad, the same setting as Touch.
    /// </summary>
    public enum ControlType
    {
        Sensor      = 0,
        Touch       = 1,
        OnScreen    = 1,
    }
}
