// Plain stand-in for the Unity engine, written from what the scripts call: the camera, renderers and
// materials (nothing is drawn), audio sources that play silent placeholder clips, and UI text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 800, pixelHeight = 600;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float halfHeight(float depth) => depth * MathF.Tan(fieldOfView * MathF.PI / 360);

        // A screen pixel (origin bottom-left) at depth z, in the world, in this camera's perspective view.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float height = halfHeight(position.z), width = height * pixelWidth / pixelHeight;
            var local = new Vector3((position.x / pixelWidth * 2 - 1) * width, (position.y / pixelHeight * 2 - 1) * height, position.z);
            return transform.position + transform.rotation * local;
        }

        internal bool Sees(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            float height = halfHeight(local.z);
            return local.z > 0 && Math.Abs(local.y) <= height && Math.Abs(local.x) <= height * pixelWidth / pixelHeight;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool m_ownMaterial;

        // On first use this renderer gets its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    m_ownMaterial = true;
                }
                return sharedMaterial;
            }
        }

        public bool isVisible
        {
            get
            {
                Camera camera = Camera.main;
                return gameObject.activeInHierarchy && camera != null && camera.Sees(transform.position);
            }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        private readonly Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();

        public Material() { }

        public Material(Material source)
        {
            color = source.color;
            m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
        }

        public Vector2 GetTextureOffset(string name) => m_offsets.GetValueOrDefault(name);
        public void SetTextureOffset(string name, Vector2 value) => m_offsets[name] = value;
    }

    // No sound device: a clip is silent and lasts clipLength seconds of real time, or loops.
    public class AudioSource : Behaviour
    {
        public float clipLength = 1;
        public bool loop;
        private bool m_playing;
        private float m_startedAt;

        public bool isPlaying => m_playing && (loop || Time.realtimeSinceStartup - m_startedAt < clipLength);

        public void Play()
        {
            m_playing = true;
            m_startedAt = Time.realtimeSinceStartup;
        }

        public void Stop() => m_playing = false;
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour { }
}
