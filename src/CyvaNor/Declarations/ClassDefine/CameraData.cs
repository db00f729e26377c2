using UnityEngine;

namespace CyvaNor.Declarations.ClassDefine
{
    /// <summary>
    /// Where the camera attaches: the parent and the offset from it.
    /// </summary>
    public sealed class CameraData
    {
        public Transform parent;
        public Vector3 offset;

        public CameraData(Transform parent, Vector3 offset)
        {
            this.parent = parent;
            this.offset = offset;
        }
    }
}
