// Plain stand-in for Unity's camera, rendering, animation, audio, particle and UI components, not the
// real engine: they hold values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        // Along the camera's forward, from its position moved one unit per pixel along its right and up.
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(transform.position + transform.right * pos.x + transform.up * pos.y, transform.forward);
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material() { }
        public Material(Material source) { values = new Dictionary<string, object>(source.values); }
        public void SetColor(string propertyName, Color value) => values[propertyName] = value;
        public void SetFloat(string propertyName, float value) => values[propertyName] = value;
        public Color GetColor(string propertyName) => values.TryGetValue(propertyName, out var v) ? (Color)v : default;
        public float GetFloat(string propertyName) => values.TryGetValue(propertyName, out var v) ? (float)v : 0;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        Material[] own;
        // The renderer's own copies, made on first use.
        public Material[] materials => own ??= Array.ConvertAll(sharedMaterials, m => new Material(m));
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        public void SetTrigger(string name) => parameters[name] = 1;
        public void SetFloat(string name, float value) => parameters[name] = value;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }

    public class ParticleSystem : Component { }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Image : Behaviour
    {
        public Material material;
    }
}
