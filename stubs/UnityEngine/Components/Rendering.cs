// Stand-in for Unity's rendering components: Material (named colour properties), MeshRenderer (a
// per-renderer material), ParticleSystem (a marker component) and TextMesh (text).
// Nothing is drawn; they keep the state the game reads back.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }   // stand-in only: Unity makes materials from a Shader

        public Color GetColor(string name) { return colors.TryGetValue(name, out Color c) ? c : Color.white; }
        public void SetColor(string name, Color value) { colors[name] = value; }
    }

    public class MeshRenderer : Component
    {
        // Each renderer has its own material (Instantiate copies it with the renderer), as Unity's
        // .material gives each renderer its own instance.
        private Material material_;
        public Material material { get { return material_ ?? (material_ = new Material()); } set { material_ = value; } }
    }

    public class ParticleSystem : Component { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
