/*
 * One sound row read from XML into AudioTable; as a struct, its indexer returns copies.
 */
using System;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// A sound row.
    /// </summary>
    [Serializable]
    public struct AudioData
    {
        public string resPath;
        public bool loop;
        public float volume;
        public int priority;
        public bool follow;
    }
}
