// Stand-ins for Unity's assets and Resources: text assets, the plain prefab and controller files
// read by AssetFormat, and blank placeholders for the art that is not in the repo (a texture,
// clip, material or mesh comes back as an empty object named by its path). Renderers, meshes,
// particle systems and colliders hold their values and draw nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string content;

        public string text { get { return content; } }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D()
        {
        }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class AudioClip : Object
    {
        // Blank clips report one second of sound.
        public float length = 1f;
    }

    public class Mesh : Object
    {
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Color color = Color.white;
        public Texture mainTexture;
        public Shader shader;

        public Material()
        {
        }

        /// <summary>
        /// Only the name, colour, main texture and shader are copied, so values set with SetFloat
        /// or SetColor are left behind, whereas Unity's copy constructor copies every property.
        /// </summary>
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            shader = source.shader;
        }

        /// <summary>
        /// True only for names already set here or for _Color, whereas Unity asks the material's
        /// shader.
        /// </summary>
        public bool HasProperty(string propertyName) { return floats.ContainsKey(propertyName) || colors.ContainsKey(propertyName) || propertyName == "_Color"; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.white; }
    }

    public sealed class ResourceRequest : YieldInstruction
    {
        public Object asset;
        /// <summary>
        /// Always true, whereas Unity's request reports false while the load is still running.
        /// </summary>
        public bool isDone { get { return true; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            return AssetFormat.LoadResource(path, type);
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll(path, typeof(Object));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            Object[] all = LoadAll(path, typeof(T));
            T[] result = new T[all.Length];
            for (int i = 0; i < all.Length; ++i)
            {
                result[i] = (T)all[i];
            }
            return result;
        }

        /// <summary>Every asset of the type in the folder and the folders below it.</summary>
        public static Object[] LoadAll(string path, Type type)
        {
            List<Object> list = new List<Object>();
            foreach (string asset in AssetFormat.ListResources(path))
            {
                Object o = AssetFormat.LoadResource(asset, type);
                if (o != null && type.IsInstanceOfType(o))
                {
                    list.Add(o);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Frees nothing and returns an operation already marked done, unlike Unity, which unloads
        /// assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.isDone = true;
            op.progress = 1f;
            return op;
        }
    }

    #region Rendering, physics shapes and effects
    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        public bool enabled = true;
        public bool castShadows;
        public bool receiveShadows;
        public bool useLightProbes;
        public Transform lightProbeAnchor;

        /// <summary>
        /// Returns the shared material itself, or a new blank one when there is none, whereas Unity
        /// gives the renderer its own copy so that edits don't reach other renderers.
        /// </summary>
        public Material material
        {
            get
            {
                if (sharedMaterials.Length == 0)
                {
                    sharedMaterials = new Material[] { new Material() };
                }
                return sharedMaterials[0];
            }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new Material[] { value }; }
        }

        public Material[] materials
        {
            get { return sharedMaterials; }
            set { sharedMaterials = value ?? new Material[0]; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public Mesh sharedMesh;
    }

    public class TrailRenderer : Renderer
    {
        public float time;
    }

    public class LineRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;

        public Mesh mesh
        {
            get { return sharedMesh; }
            set { sharedMesh = value; }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;

        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }
    #endregion
}
