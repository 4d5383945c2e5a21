// Stand-in for the Unity engine: the engine components that src/ uses (camera, renderers, bodies,
// particles, audio), keeping the values set on them.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5.0f;

        // The camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                GameObject obj = GameObject.FindGameObjectWithTag("MainCamera");
                return obj == null ? null : obj.GetComponent<Camera>();
            }
        }

        // Orthographic: the screen's centre is the camera's position.
        public Vector3 ScreenToWorldPoint(Vector3 v3Screen)
        {
            float dHalfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 v3Camera = transform.position;
            return new Vector3(v3Camera.x + (v3Screen.x / Screen.width * 2.0f - 1.0f) * dHalfWidth,
                               v3Camera.y + (v3Screen.y / Screen.height * 2.0f - 1.0f) * orthographicSize,
                               v3Camera.z + v3Screen.z);
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material m_Material;

        // Each renderer has a material of its own.
        public Material material
        {
            get { return m_Material ?? (m_Material = new Material()); }
        }

        internal override Component CopyForInstantiate()
        {
            Renderer copy = (Renderer)base.CopyForInstantiate();
            copy.m_Material = null;
            return copy;
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        // Every placeholder sprite is one unit square.
        public Bounds bounds
        {
            get
            {
                Bounds bounds = new Bounds();
                bounds.size = sprite == null ? new Vector3() : new Vector3(1.0f, 1.0f, 0.0f);
                return bounds;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public float startWidth;
        public float endWidth;
        private Vector3[] m_aPositions = new Vector3[0];

        public int positionCount
        {
            get { return m_aPositions.Length; }
            set { Array.Resize(ref m_aPositions, value); }
        }

        public void SetPositions(Vector3[] aPositions)
        {
            Array.Copy(aPositions, m_aPositions, Math.Min(aPositions.Length, m_aPositions.Length));
        }
    }

    public enum ForceMode2D
    {
        Impulse
    }

    // Moves its object by its velocity each frame (Engine.Frame).
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        /// <summary>
        /// The mode is ignored and the force is added straight to velocity, which matches a Unity
        /// impulse only on a body of mass 1.
        /// </summary>
        public void AddForce(Vector2 v2Force, ForceMode2D eMode)
        {
            velocity = velocity + v2Force;
        }
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size = new Vector2(1.0f, 1.0f);
    }

    public class PointEffector2D : Component
    {
        public float forceMagnitude;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1.0f;

        // The clip set is the one playing: there is no sound here.
        public void Play()
        {
        }

        /// <summary>
        /// Prints the clip's name and the volume instead of playing anything, unlike Unity, which
        /// plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip sound, float dVolume)
        {
            Console.WriteLine("sound " + sound.name + " " + dVolume);
        }
    }
}
