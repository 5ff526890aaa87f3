// Stand-in for Unity's Material and MaterialPropertyBlock: they keep the property values the game sets, by name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        Shader shaderValue;
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        Material() { }
        public Material(Shader shader) { shaderValue = shader; }
        public Material(Material source)
        {
            shaderValue = source.shaderValue;
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public int renderQueue { get; set; } = -1;

        public void SetColor(string name, Color value) { colors[name] = value; }
        /// <summary>
        /// A property that was never set gives a clear black here, while Unity reads the shader's
        /// default value.
        /// </summary>
        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : default(Color); }
        public void SetTexture(string name, Texture value) { textures[name] = value; }
        public Texture GetTexture(string name) { return textures.TryGetValue(name, out Texture t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
    }

    public sealed class MaterialPropertyBlock
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float f) ? f : 0f; }
        internal MaterialPropertyBlock Copy()
        {
            MaterialPropertyBlock copy = new MaterialPropertyBlock();
            copy.CopyFrom(this);
            return copy;
        }
        internal void CopyFrom(MaterialPropertyBlock other)
        {
            floats.Clear();
            if (other != null) foreach (var pair in other.floats) floats[pair.Key] = pair.Value;
        }
    }
}
