// Stand-in for Unity's rendering and sound components: they keep what the scripts set. A renderer
// is visible while it is enabled in an active object (there is no camera culling); an AudioSource
// plays for its clip's length unless it loops; Camera.main is the camera tagged MainCamera.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public bool isVisible => enabled && gameObject.activeInHierarchy;
        [NonSerialized] internal bool m_WasVisible;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Sprite : Object { }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        public bool IsName(string name) => m_Name == name;
    }

    public class Animator : Behaviour
    {
        [NonSerialized] string m_State;
        public void Play(string stateName) => m_State = stateName;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { m_Name = m_State };
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
        public float startSpeed { get; set; } = 5;
        public float startLifetime { get; set; } = 5;
        public float emissionRate { get; set; } = 10;
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        [NonSerialized] bool m_Playing;
        [NonSerialized] double m_StartTime;
        [NonSerialized] float m_Offset;

        public float time
        {
            get => m_Playing ? m_Offset + (float)(World.s_Time - m_StartTime) * pitch : 0;
            set { m_Offset = value; m_StartTime = World.s_Time; }
        }

        public bool isPlaying => m_Playing && clip != null && (loop || time < clip.length);

        public void Play()
        {
            m_Playing = true;
            m_Offset = 0;
            m_StartTime = World.s_Time;
            if (clip != null) Engine.Sounds.Add(clip.name);
        }

        public void Stop() => m_Playing = false;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>Orthographic: the screen maps onto the camera's view rectangle; z is the distance in
        /// front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float aspect = (float)Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(
                c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize,
                c.z + p.z);
        }
    }
}
