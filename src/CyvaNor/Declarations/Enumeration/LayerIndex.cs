namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// Animator layers.
    /// </summary>
    public enum LayerIndex
    {
        Base        = 0,
        UpperBody   = 1,
    }
}
