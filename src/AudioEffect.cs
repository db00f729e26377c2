/// <summary>
/// UI sound ids in the audio table.
/// </summary>
public enum AudioEffect
{
    CLICK       = 206,
    UI_LEVELUP  = 207,
    UI_OPEN     = 208,
}
