// Stand-in for the engine's built-in components. Cameras draw nothing, physics raycasts hit nothing;
// the Animator plays its controller's clips as states on scaled time.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); }
        }

        /// <summary>Maps as an orthographic view: screen pixels across the view, z along the camera's forward.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Even a perspective camera is mapped this way here; the engine projects a perspective
            // camera through fieldOfView and takes z as the distance from the camera.
            float unit = orthographicSize * 2 / Screen.height;
            return transform.position + transform.right * ((p.x - Screen.width / 2f) * unit)
                + transform.up * ((p.y - Screen.height / 2f) * unit) + transform.forward * p.z;
        }

        public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(p), transform.forward); }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public class ReflectionProbe : Behaviour { }

    public class Shader : Object
    {
        Shader() { }

        /// <summary>
        /// A new shader with the given name is returned for any name, whereas the engine returns
        /// null for a shader it does not know.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Material source)
        {
            if (source == null)
                return;
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
        Material() { }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        Material own;

        /// <summary>Reading it gives this renderer its own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (own == null)
                    own = sharedMaterial = new Material(sharedMaterial);
                return own;
            }
            set { own = sharedMaterial = value; }
        }
    }

    public enum TextAlignment { Left, Center, Right }

    public class TextMesh : Component
    {
        public string text;
        public int fontSize;
        public TextAlignment alignment;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        /// <summary>The stand-in's plain form of the controller's transitions: the trigger that leads to
        /// this clip's state, where it is not the clip's own name.</summary>
        public string trigger;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        string state;
        public float normalizedTime;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Its states are its controller's clips, the first being the default; there are no transitions.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        string state;
        float stateTime;

        AnimationClip Clip(string name)
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips.FirstOrDefault(c => name == null || c.name == name);
        }

        public void SetTrigger(string name)
        {
            AnimationClip clip = name == null || runtimeAnimatorController == null ? null : runtimeAnimatorController.animationClips
                .FirstOrDefault(c => (string.IsNullOrEmpty(c.trigger) ? c.name : c.trigger) == name);
            if (clip != null)
                Play(clip.name, 0, 0);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip clip = Clip(stateName);
            state = stateName;
            stateTime = normalizedTime * (clip == null ? 1 : clip.length);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            AnimationClip clip = Clip(state);
            string name = state ?? (clip == null ? null : clip.name);
            return new AnimatorStateInfo(name, clip == null || clip.length <= 0 ? 1 : stateTime / clip.length);
        }

        public bool IsInTransition(int layer) { return false; }

        void Update() { stateTime += Time.deltaTime; }
    }

    public class Collider : Behaviour { }

    public class BoxCollider : Collider { }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
    }

    public struct RaycastHit2D
    {
        public Collider collider;
        public Transform transform;
    }

    /// <summary>Nothing is hit: there is no physics scene here.</summary>
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity); }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        /// <summary>
        /// rect and pivot are ignored here, whereas the engine's Sprite.Create cuts the sprite from
        /// that rect of the texture and places it around that pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }
}
