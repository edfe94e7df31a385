// Stand-in for Unity's engine: the renderer-side types, which only keep what they are given so it can be read back.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Cubemap : Texture { }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new();
        Dictionary<string, Texture> textures = new();
        Material() { }
        internal Material(string name) => this.name = name;
        public Material(Material source)
        {
            name = source.name;
            colors = new(source.colors);
            textures = new(source.textures);
        }
        public void SetColor(string name, Color value) => colors[name] = value;
        public void SetTexture(string name, Texture value) => textures[name] = value;
        public Texture GetTexture(string name) => textures.TryGetValue(name, out var t) ? t : null;
    }

    public class Renderer : Component
    {
        internal Material _m;
        public Material material { get => _m ??= new Material("Default-Material"); set => _m = value; }
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material("Skybox");
    }

    public static class DynamicGI
    {
        /// <summary>
        /// This stub does nothing, while Unity's DynamicGI.UpdateEnvironment schedules an update of
        /// the environment lighting.
        /// </summary>
        public static void UpdateEnvironment() { }
    }

    [Flags]
    public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }

    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new();
        public Camera() => all.Add(this);
        public DepthTextureMode depthTextureMode { get; set; }
        public static Camera main => all.FirstOrDefault(c => !c.go.asset && c.go.tag == "MainCamera" && c.go.activeInHierarchy);
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    public class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}
