// Stand-in for the Unity engine's rendering, sound and immediate GUI (not the engine itself):
// renderers, sprites, materials, audio that prints what it plays, and GUI labels kept for the screen.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public readonly int width, height;

        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Bounds bounds { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            Vector3 centre = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { bounds = new Bounds(centre, size) };
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public bool enabled = true;

        public Material material => ownMaterial ?? (ownMaterial = new Material());

        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        internal override void OnCloned() => ownMaterial = null;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public int sortingOrder;

        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.localScale;
                Vector3 size = sprite == null ? Vector3.zero : sprite.bounds.size;
                return new Bounds(transform.position, new Vector3(size.x * Math.Abs(scale.x), size.y * Math.Abs(scale.y), 0));
            }
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        /// <summary>
        /// Empty here, so nothing is stopped, where Unity's Stop halts the clip the source is
        /// playing.
        /// </summary>
        public void Stop() { }

        public void PlayOneShot(AudioClip clip)
        {
            if (!mute)
                Console.WriteLine("sound: " + clip.name);
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            normal.textColor = other.normal.textColor;
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        /// <summary>The labels drawn by the last OnGUI pass, kept for the screen.</summary>
        public static readonly List<string> labels = new List<string>();

        public static GUISkin skin { get; } = new GUISkin();

        /// <summary>
        /// Position and style are ignored and only the text is kept, where Unity draws the label on
        /// screen.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
