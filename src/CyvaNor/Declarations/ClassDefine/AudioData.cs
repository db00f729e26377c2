using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A sound row. Kept a class: AudioManager writes its scaled volume back into the table entry.
    /// </summary>
    [Serializable]
    public sealed class AudioData
    {
        public string resPath;
        public bool loop;
        public float volume = 1;
        public int priority = 128;
        public bool follow;
    }
}
