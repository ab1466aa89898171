// Stand-in for the Unity engine (UnityEngine): assets, cameras, sound and animation components, and
// WWW for local files. Nothing is drawn or heard: each keeps the state the game sets, for the player's
// screen report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class AudioClip : Object
    {
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public class AudioSource : Behaviour
    {
        AudioClip playingClip;
        bool playing;
        public bool mute;
        public float pitch = 1;

        /// <summary>Changing the clip stops what was playing.</summary>
        public AudioClip clip
        {
            get { return playingClip; }
            set { if (value != playingClip) playing = false; playingClip = value; }
        }

        public bool isPlaying { get { return playing; } }

        /// <summary>The last clip played with PlayOneShot.</summary>
        public AudioClip lastOneShot { get; private set; }

        public void Play() { playing = clip != null; }

        public void Stop() { playing = false; }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (mute) return;
            lastOneShot = oneShot;
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName) { state = stateName; }

        public void SetBool(string flagName, bool value) { flags[flagName] = value; }

        public bool GetBool(string flagName) { return flags.TryGetValue(flagName, out var v) && v; }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Objects())
                {
                    if (go.activeInHierarchy && go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c) return c;
                }
                return null;
            }
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
        public float planeDistance = 100;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>Reads file:// addresses at once; the coroutine that yields it goes on at the next frame.</summary>
    public class WWW : IDisposable
    {
        byte[] bytes;
        public readonly string url;
        public readonly string error;

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (!url.StartsWith("file://")) throw new IOException("unsupported URL " + url);
                bytes = File.ReadAllBytes(url.Substring("file://".Length));
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

        /// <summary>A texture with the width and height from the PNG header.</summary>
        public Texture2D texture
        {
            get
            {
                if (bytes == null || bytes.Length < 24) return new Texture2D(8, 8);
                return new Texture2D(BigEndian(16), BigEndian(20)) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }

        /// <summary>Releases the read bytes; text and texture are empty afterwards.</summary>
        public void Dispose() { bytes = null; }

        int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
    }
}
