namespace CyvaNor.Declarations.Enumeration
{
    /// <summary>
    /// 2D sound ids in the audio table.
    /// </summary>
    public enum Audio2DIndex
    {
        MagicFingerTap = 209,
    }
}
