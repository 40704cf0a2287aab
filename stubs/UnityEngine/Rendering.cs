// Stand-in for Unity: the camera, renderers, materials, sprites, textures, lights, particle
// systems and UI graphics. Nothing is drawn; the frame loop's show command lists them.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public int pixelWidth { get { return 1280; } }
        public int pixelHeight { get { return 720; } }

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera camera && camera.enabled) return camera;
                return null;
            }
        }

        /// <summary>Perspective projection into pixels, z being the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float focal = pixelHeight / 2f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3(pixelWidth / 2f + p.x / p.z * focal, pixelHeight / 2f + p.y / p.z * focal, p.z);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name + " (Instance)"; color = source.color; }
    }

    public class Renderer : Component
    {
        private Material _own;

        public bool enabled = true;
        public Material sharedMaterial = new Material("Default-Material");

        /// <summary>The renderer's own copy of its material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!ReferenceEquals(_own, sharedMaterial)) sharedMaterial = _own = new Material(sharedMaterial);
                return _own;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class LineRenderer : Renderer
    {
        internal readonly Vector3[] positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class ParticleSystem : Component
    {
        private float _bornAt;

        public float duration = 1;

        public bool isPlaying { get { return Time.time - _bornAt < duration; } }

        internal override void Awaken() { _bornAt = Time.time; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public class RawImage : Graphic
    {
        public Texture texture;
    }
}

/// <summary>Stand-in for the tonemapping image effect: holds the exposure the camera shows.</summary>
public class Tonemapping : UnityEngine.MonoBehaviour
{
    public float exposureAdjustment = 1.5f;
}
