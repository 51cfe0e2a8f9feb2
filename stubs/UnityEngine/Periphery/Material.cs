// Stand-in for Unity's Material and Shader (engine not available here; shaders are names the host registers).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<int, float> floats;

        public Material(Shader shader)
        {
            this.shader = shader;
            floats = new Dictionary<int, float>();
        }

        /// <summary>A copy of source: name, shader, main texture and float properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            floats = new Dictionary<int, float>(source.floats);
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public void SetFloat(string name, float value)
        {
            SetFloat(Shader.PropertyToID(name), value);
        }

        public void SetFloat(int nameID, float value)
        {
            floats[nameID] = value;
        }

        public float GetFloat(string name)
        {
            return GetFloat(Shader.PropertyToID(name));
        }

        public float GetFloat(int nameID)
        {
            return floats.TryGetValue(nameID, out float value) ? value : 0f;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> registered = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        static Shader()
        {
            // Property ids stay: callers cache them in static fields.
            Engine.Resetting += () => registered.Clear();
        }

        private Shader()
        {
        }

        /// <summary>Stand-in host API: makes a shader of that name findable.</summary>
        public static void Register(string name)
        {
            registered[name] = new Shader { name = name };
        }

        /// <summary>A shader the host registered, else null.</summary>
        public static Shader Find(string name)
        {
            return registered.TryGetValue(name, out Shader shader) ? shader : null;
        }

        /// <summary>The same id for the same name for the whole run.</summary>
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id))
            {
                id = ids.Count + 1;
                ids[name] = id;
            }
            return id;
        }
    }
}
