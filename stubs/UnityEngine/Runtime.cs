// Stand-in for the Unity engine's runtime services (not the engine itself): time, screen, input,
// camera, 2D raycast, log and application. The host sets the input for the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            deltaTime = 0f;
            time = 0f;
            timeScale = 1f;
        }

        internal static void Advance(float seconds)
        {
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    /// <summary>The host fills these fields for the next frame and clears them after it.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static readonly List<KeyCode> keysDown = new List<KeyCode>();
        public static float scrollWheel;
        public static Vector3 mousePosition;
        public static bool rightButtonDown, rightButtonHeld;

        public static int touchCount => touches.Count;

        public static Touch GetTouch(int index) => touches[index];

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);

        /// <summary>
        /// Other axis names give 0 here, where Unity throws an ArgumentException for an axis that
        /// its input manager does not define.
        /// </summary>
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;

        /// <summary>
        /// Only button 1, the right button, can read as pressed, so the left button is always false
        /// here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 1 && rightButtonDown;

        public static bool GetMouseButton(int button) => button == 1 && rightButtonHeld;

        public static void Clear()
        {
            touches.Clear();
            keysDown.Clear();
            scrollWheel = 0f;
            rightButtonDown = rightButtonHeld = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        /// <summary>Set by Quit: the host ends the program after the frame.</summary>
        public static bool hasQuit;

        public static void Quit() => hasQuit = true;

        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }

    /// <summary>An orthographic camera looking down +z.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main =>
            Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
                .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        private float UnitsPerPixel => orthographicSize * 2f / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1), offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;

        public Transform transform => collider?.transform;
    }

    public static class Physics2D
    {
        /// <summary>With the zero direction that the scripts pass: the box that holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            // The direction is never read, so a nonzero direction still finds only a box that
            // holds the origin, where Unity casts along it. The box's rotation is also ignored
            // here.
            foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
                foreach (BoxCollider2D box in o.components.OfType<BoxCollider2D>().Where(b => b.enabled))
                {
                    Vector3 scale = o.transform.localScale;
                    Vector2 centre = (Vector2)o.transform.position + box.offset;
                    if (Math.Abs(origin.x - centre.x) <= box.size.x * Math.Abs(scale.x) / 2f
                        && Math.Abs(origin.y - centre.y) <= box.size.y * Math.Abs(scale.y) / 2f)
                        return new RaycastHit2D { collider = box };
                }
            return new RaycastHit2D();
        }
    }
}
