// Stand-in for Unity's built-in components: physics 2D, rendering, particles, audio, light,
// camera and the Animator with its clip events. They hold the state that the scripts set and
// read; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool simulated { get; set; } = true;

        public void AddTorque(float torque)
        {
            // Torque is added straight to angularVelocity; Unity divides it by the body's inertia
            // and applies it over the physics step.
            angularVelocity += torque;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collision2D(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }

        public GameObject gameObject { get; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored.
            return new Sprite { name = texture.name };
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[2];

        public void SetPositions(Vector3[] points)
        {
            // The given array's length becomes the point count; Unity copies at most positionCount
            // points.
            positions = (Vector3[])points.Clone();
        }

        public void SetPosition(int index, Vector3 point)
        {
            positions[index] = point;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public void Play()
        {
            isPlaying = true;
            isPaused = false;
        }

        public void Stop()
        {
            isPlaying = isPaused = false;
        }

        public void Pause()
        {
            isPaused = isPlaying;
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Returns the first camera found, of any tag; Unity picks the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault();

        /// <summary>Orthographic, centred on the camera, from Screen.currentResolution.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Resolution screen = Screen.currentResolution;
            float unit = 2f * orthographicSize / screen.height;
            Vector3 centre = transform.position;
            // z is always 0 here; Unity gives the camera's z plus the input z.
            return new Vector3(centre.x + (position.x - screen.width / 2f) * unit, centre.y + (position.y - screen.height / 2f) * unit, 0f);
        }
    }

    /// <summary>Records triggers. The host gives it clip events: for a trigger, or for the object's
    /// becoming active (trigger null), a message sent to its GameObject after a delay, while the
    /// object stays active.</summary>
    public class Animator : Behaviour
    {
        public readonly List<string> triggers = new List<string>();
        readonly List<(string trigger, float delay, string message)> clips = new List<(string, float, string)>();
        readonly List<(float at, string message)> pending = new List<(float, string)>();

        public void SetTrigger(string name)
        {
            // Triggers are only recorded; no animation state machine runs.
            triggers.Add(name);
            if (gameObject.activeInHierarchy)
            {
                Schedule(name);
            }
        }

        public void AddClipEvent(string trigger, float delay, string message)
        {
            clips.Add((trigger, delay, message));
        }

        void Schedule(string trigger)
        {
            foreach (var clip in clips.Where(c => c.trigger == trigger))
            {
                pending.Add((Time.time + clip.delay, clip.message));
            }
        }

        void OnEnable()
        {
            Schedule(null);
        }

        void OnDisable()
        {
            pending.Clear();
        }

        void Update()
        {
            foreach (var due in pending.Where(p => Time.time + 0.0001f >= p.at).ToList())
            {
                if (pending.Remove(due))
                {
                    gameObject.SendMessage(due.message);
                }
            }
        }
    }
}
