// Stand-ins for Unity's art, rendering, camera, light and audio types: they hold their values; sounds are logged.
using System;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Mesh : Object { }
    public class AudioClip : Object { }
    public class RuntimeAnimatorController : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [NonSerialized] bool instanced;

        // as in Unity, reading material gives this renderer a copy of its own
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    sharedMaterial = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            // Only one material slot exists: the getter wraps material in an array of one, and the
            // setter keeps only the first element, whereas Unity keeps every slot.
            get { return new[] { material }; }
            set
            {
                sharedMaterial = value.Length > 0 ? value[0] : null;
                instanced = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class TrailRenderer : Renderer
    {
        public float time = 0.2f;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public int cullingMask = -1;
        public Color color = Color.white;
    }

    public static class Screen
    {
        /// <summary>
        /// These sizes are fixed, unlike Unity, which reports the current window or screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public int cullingMask = -1;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        // a perspective projection of a fixed screen size
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            var dir = new Vector3((2f * pos.x / Screen.width - 1f) * tan * aspect, (2f * pos.y / Screen.height - 1f) * tan, 1f);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3((local.x / local.z / tan / aspect + 1f) * Screen.width / 2f, (local.y / local.z / tan + 1f) * Screen.height / 2f, local.z);
        }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        static void Played(AudioClip clip)
        {
            if (clip == null) Debug.LogWarning("PlayOneShot was called with a null AudioClip.");
            else Debug.Log("Sound: " + clip.name);
        }

        public void PlayOneShot(AudioClip clip) { Played(clip); }
        /// <summary>
        /// The volume arguments are ignored.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { Played(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Played(clip); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Played(clip); }
    }
}
