// Stand-in for the engine's components: camera, renderers, lights, sound, terrain, assets.
// Nothing is drawn or heard; each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Texture : Object { }
    public class Sprite : Object { }
    public class Mesh : Object { }

    public class AudioClip : Object
    {
        public AudioClip(string name) { objectName = name; }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                // Returns the first enabled camera on an active object in scene order. It does not
                // check the MainCamera tag, unlike Unity, which needs that tag.
                foreach (GameObject g in EngineHost.SceneObjects())
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c && c.enabled && g.activeInHierarchy) { return c; }
                }
                return null;
            }
        }

        /// <summary>The ray from the camera through that pixel, by field of view and aspect.</summary>
        public Ray ScreenPointToRay(Vector3 point)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2f * point.x / Screen.width - 1f) * tan * aspect, (2f * point.y / Screen.height - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Material
    {
        public Color color = Color.white;
        public Texture mainTexture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
        [NonSerialized] Material own;
        public Material material { get { return own ?? (own = new Material()); } }
        /// <summary>
        /// Ignores cameras and culling: true for any enabled renderer on an active object, whereas
        /// in Unity a camera must render it.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    /// <summary>Nothing is drawn, so there is no trail for Clear to remove.</summary>
    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public LightShadows shadows;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        /// <summary>What was played, in order (host side: nothing is heard).</summary>
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
        public void Play() { played.Add(clip); }
    }

    public class Terrain : Behaviour
    {
        public float heightmapPixelError = 5f, treeBillboardDistance = 50f, treeDistance = 5000f, detailObjectDistance = 80f, detailObjectDensity = 1f;
    }

    public class GUITexture : Behaviour
    {
        public Color color = Color.white;
    }

    public class NavMeshAgent : Behaviour, IFrameAdvanced
    {
        public float speed = 3.5f, stoppingDistance;
        public bool updateRotation = true;
        [NonSerialized] Vector3 target;
        [NonSerialized] bool hasTarget;
        public Vector3 velocity { get; private set; }

        public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }

        /// <summary>
        /// Always succeeds here; Unity can return false when the destination cannot be set.
        /// </summary>
        public bool SetDestination(Vector3 point)
        {
            target = point;
            hasTarget = true;
            return true;
        }

        bool IFrameAdvanced.Running { get { velocity = enabled ? velocity : Vector3.zero; return enabled && hasTarget; } }

        /// <summary>Straight toward the destination until within stopping distance; no path finding.</summary>
        void IFrameAdvanced.Advance(float dt)
        {
            Vector3 way = target - transform.position;
            if (way.magnitude <= stoppingDistance || dt <= 0) { velocity = Vector3.zero; return; }
            Vector3 step = way.normalized * Math.Min(speed * dt, way.magnitude);
            transform.position = transform.position + step;
            velocity = step / dt;
            if (updateRotation && step != Vector3.zero) { transform.forward = new Vector3(step.x, 0, step.z); }
        }
    }
}
