// Stand-in for the Unity engine: the plain built-in components (camera, physics, animation, sound, meshes).
using System.Text;

namespace UnityEngine {

    public class Camera : Behaviour {
        public float orthographicSize = 15f;

        /// <summary>
        /// Returns the first enabled camera on an active object, with no check of the MainCamera
        /// tag that Unity uses.
        /// </summary>
        public static Camera main {
            get {
                foreach (Component c in Engine.components) {
                    if (c is Camera camera && !camera.destroyed && camera.enabled && camera.owner.inScene
                        && camera.owner.activeInHierarchy) return camera;
                }
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }

        /// <summary>
        /// A fixed top-down orthographic view that ignores the camera's rotation, unlike Unity,
        /// which applies the camera's full projection.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 p = transform.position;
            float ppu = PixelsPerUnit;
            return new Vector3(Screen.width / 2f + (position.x - p.x) * ppu,
                               Screen.height / 2f + (position.z - p.z) * ppu,
                               p.y - position.y);
        }

        public Ray ScreenPointToRay(Vector3 position) {
            Vector3 p = transform.position;
            float ppu = PixelsPerUnit;
            return new Ray {
                origin = new Vector3(p.x + (position.x - Screen.width / 2f) / ppu, p.y,
                                     p.z + (position.y - Screen.height / 2f) / ppu),
                direction = new Vector3(0, -1, 0)
            };
        }
    }

    public static class Physics {
        // The only thing to hit is the floor, the plane y = 0, seen from above.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
            hitInfo = new RaycastHit();
            if (ray.origin.y <= 0 || ray.direction.y >= 0) return false;
            float t = -ray.origin.y / ray.direction.y;
            if (t * ray.direction.magnitude > distance) return false;
            Vector3 point = ray.origin + ray.direction * t;
            point.y = 0;
            hitInfo.point = point;
            hitInfo.transform = Engine.floor.transform;
            return true;
        }
    }

    public struct AnimatorStateInfo {
        public int nameHash;
    }

    public class Animator : Behaviour {
        int state;

        public void Play(int stateNameHash) {
            state = stateNameHash;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { nameHash = state };
        }

        // FNV-1a over the UTF-8 bytes: the same number in every run.
        public static int StringToHash(string name) {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) {
                hash ^= b;
                hash *= 16777619;
            }
            return (int)hash;
        }

        // animIndex != 0 plays that clip at once; every clip carries PreHitEvent then HitEvent.
        public void SetInteger(string name, int value) {
            if (name != "animIndex" || value == 0 || owner is null) return;
            SendEvent("PreHitEvent");
            SendEvent("HitEvent");
        }

        void SendEvent(string method) {
            foreach (Component c in owner.components.ToArray()) {
                if (c is MonoBehaviour script && !script.destroyed) Lifecycle.Call(script, method);
            }
        }
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets isPlaying, which stays true until Stop; Unity plays the clip and clears
        /// isPlaying when it ends.
        /// </summary>
        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) {
            if (clip is null) return;
        }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public Vector3 force;
        public Vector3 torque;

        public void AddForce(Vector3 value) {
            force += value;
        }

        public void AddTorque(Vector3 value) {
            torque += value;
        }
    }

    public class Light : Behaviour {
        public float range = 10f;
        public float intensity = 1f;
    }

    public class Mesh : Object {
        public Vector3[] vertices;
        public Vector2[] uv;
        public int[] triangles;
    }

    public class MeshFilter : Component {
        public Mesh sharedMesh;

        /// <summary>
        /// Hands back the shared mesh itself; Unity's mesh getter copies it.
        /// </summary>
        public Mesh mesh {
            get {
                if (sharedMesh == null) sharedMesh = new Mesh();
                return sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }

    public class Material : Object {
        public Color color = Color.white;
        public Texture mainTexture;

        internal Material Copy() {
            return new Material { name = name, color = color, mainTexture = mainTexture };
        }
    }

    public class Renderer : Component {
        internal Material mat;

        /// <summary>
        /// Returns the shared material itself, unlike Unity, which gives the renderer its own copy
        /// on first access.
        /// </summary>
        public Material material {
            get {
                if (mat == null) mat = new Material();
                return mat;
            }
            set { mat = value; }
        }

        public Material sharedMaterial {
            get { return material; }
            set { mat = value; }
        }
    }

    public class MeshRenderer : Renderer {
    }

    public class Collider : Component {
        public bool enabled = true;
    }

    public class BoxCollider : Collider {
        public bool isTrigger;
    }

    public class MeshCollider : Collider {
    }
}
