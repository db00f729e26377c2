using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A text row.
    /// </summary>
    [Serializable]
    public sealed class StringData
    {
        public string context;
    }
}
