// Plain stand-in of the Unity engine: Material (a table of named properties) and Shader (a name).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        internal Material()
        {
        }

        public Shader shader { get; set; }

        /// <summary>
        /// The "_Color" property.
        /// </summary>
        public Color color { get { return colors.GetValueOrDefault("_Color"); } set { colors["_Color"] = value; } }

        /// <summary>
        /// The "_MainTex" property.
        /// </summary>
        public Texture mainTexture
        {
            get { return textures.GetValueOrDefault("_MainTex"); }
            set { textures["_MainTex"] = value; }
        }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return floats.GetValueOrDefault(name);
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// The shader of that name, made on the first call.
        /// </summary>
        public static Shader Find(string name)
        {
            if (!shaders.TryGetValue(name, out Shader shader)) shaders[name] = shader = new Shader { name = name };
            return shader;
        }
    }
}
