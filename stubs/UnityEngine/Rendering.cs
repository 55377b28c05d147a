// Stand-in for Unity's engine: rendering, audio and animation as plain state (Camera, Renderer, MeshRenderer,
// Material, TextMesh, Sprite, AudioSource, Animator, AnimationEvent, ParticleSystem).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60f;

        // The first active camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                {
                    if (c is Camera cam && !cam.destroyed && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // Perspective camera turned only about y (0: looks toward +z; 180: toward -z, world x grows to the left).
        void Axes(out Vector3 forward, out Vector3 right, out float halfH)
        {
            float yaw = transform.eulerAngles.y * Mathf.Deg2Rad;
            forward = new Vector3(Mathf.Sin(yaw), 0f, Mathf.Cos(yaw));
            right = new Vector3(Mathf.Cos(yaw), 0f, -Mathf.Sin(yaw));
            halfH = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        }

        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

        // Screen point z = distance along the view direction.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Axes(out Vector3 f, out Vector3 r, out float t);
            Vector3 d = p - transform.position;
            float z = Dot(d, f);
            float halfH = z * t, halfW = halfH * aspect;
            float sx = (Dot(d, r) / halfW * 0.5f + 0.5f) * Screen.width;
            float sy = (d.y / halfH * 0.5f + 0.5f) * Screen.height;
            return new Vector3(sx, sy, z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Axes(out Vector3 f, out Vector3 r, out float t);
            float halfH = s.z * t, halfW = halfH * aspect;
            float cx = (s.x / Screen.width - 0.5f) * 2f * halfW;
            float cy = (s.y / Screen.height - 0.5f) * 2f * halfH;
            return transform.position + f * s.z + r * cx + new Vector3(0f, cy, 0f);
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material()
        {
        }

        public Material(Material source)
        {
            color = source.color;
            name = source.name;
        }
    }

    public class Renderer : Component
    {
        Material mat;

        public Material material
        {
            get { return mat ?? (mat = new Material()); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Sprite : Object
    {
        public Sprite(string name = "Sprite")
        {
            this.name = name;
        }
    }

    // State only, no device.
    public class AudioSource : Component
    {
        bool playing;
        bool paused;

        public bool isPlaying { get { return playing; } }

        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = playing || paused; playing = false; }
        public void UnPause() { playing = playing || paused; paused = false; }
    }

    public class AnimationEvent
    {
        public string functionName;
        public int intParameter;
    }

    // Blank placeholder clips: clipEvents[-1] is the clip played when the object becomes active,
    // clipEvents[v] the clip started by SetInteger(_, v). A clip lasts ClipLength seconds and then
    // fires its event (if any) with SendMessage on this object.
    public class Animator : Component
    {
        public Dictionary<int, AnimationEvent> clipEvents = new Dictionary<int, AnimationEvent>();
        const float ClipLength = 0.2f;
        [NonSerialized] internal int clip;
        [NonSerialized] internal float left = -1f;

        public void SetInteger(string name, int value)
        {
            if (gameObject.activeInHierarchy)
            {
                Play(value);
            }
        }

        void Play(int c) { clip = c; left = ClipLength; }

        internal override void OnActivated()
        {
            Play(-1);
        }

        internal void Tick()
        {
            if (left < 0f || !gameObject.activeInHierarchy)
            {
                return;
            }
            left -= Time.deltaTime;
            if (left <= 0f)
            {
                left = -1f;
                if (clipEvents.TryGetValue(clip, out AnimationEvent ev))
                {
                    gameObject.SendMessage(ev.functionName, ev.intParameter);
                }
            }
        }
    }

    public class ParticleSystem : Component
    {
        public float duration = 0.5f;
        [NonSerialized] double startTime;

        // True once duration (scaled) has passed since it last became active.
        public bool isStopped
        {
            get { return !gameObject.activeInHierarchy || Time.scaledTime - startTime >= duration - 1e-4; }
        }

        internal override void OnActivated()
        {
            startTime = Time.scaledTime;
        }
    }
}
