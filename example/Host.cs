// The start's host: it runs the scene's frames, turns typed commands into input, clicks buttons as
// the event system would and prints the screen as the renderer would show it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const int FramesPerSecond = 30;

    /// <summary>Runs one command line; false when the program is to end.</summary>
    public static bool Execute(string line)
    {
        // Words are split on single spaces with empty entries dropped, so extra spaces are
        // harmless, and a blank line returns true without running a frame.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        // Every word after the command is read as an invariant-culture float, and a word that is
        // not a number becomes 0, so "wait soon" waits no frames at all.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0f).ToArray();
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                // Seconds become whole frames by rounding: "wait 0.5" runs 15 frames at 30 per
                // second, while "wait 0.01" gives 0.3 and runs none.
                Frames((int)Math.Round(numbers[0] * FramesPerSecond));
                break;
            case "click":
                Click(words[1]);
                break;
            case "tap":
                // The arguments are tile coordinates in world units, truncated toward zero by the
                // casts, so "tap 2.7 3" taps tile (2, 3).
                Tap((int)numbers[0], (int)numbers[1]);
                break;
            case "drag":
                Drag(numbers[0], numbers[1]);
                break;
            case "pinch":
                Pinch(numbers[0]);
                break;
            case "scroll":
                // The wheel value is set before a single frame runs, so scripts can read it during
                // that frame's callbacks.
                Input.scrollWheel = numbers[0];
                Frames(1);
                break;
            case "rightdrag":
                RightDrag(numbers[0], numbers[1]);
                break;
            // Escape is the only key this host can press; "key" with any other word falls through
            // to the unknown-command branch.
            case "key" when words[1] == "escape":
                Input.keysDown.Add(KeyCode.Escape);
                Frames(1);
                break;
            case "resize":
                // No frame runs here, so scripts first see the new size during the next command
                // that runs frames.
                Screen.SetResolution((int)numbers[0], (int)numbers[1], false);
                break;
            case "suspend":
                // OnApplicationPause reaches the scripts at once, outside any frame, and no frame
                // is run afterwards.
                Engine.Pause(true);
                break;
            case "resume":
                Engine.Pause(false);
                break;
            case "show":
                Console.Write(Show());
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                break;
        }
        // False also when a script quit the application during this command's frames, which ends
        // Program's read loop.
        return !Application.hasQuit;
    }

    public static void Frames(int count)
    {
        // Stops early once the application has quit, so a long wait after a quit runs no further
        // frames.
        for (int i = 0; i < count && !Application.hasQuit; i++)
        {
            Engine.Frame(1f / FramesPerSecond);
            // Input is cleared after each frame, not before it, so input a command sets up before
            // calling Frames is read in the first frame.
            Input.Clear();
        }
    }

    /// <summary>
    /// Screen pixels, not world units: at 1280x720 this is (640, 360), where drags, pinches and
    /// right drags begin.
    /// </summary>
    private static Vector2 Centre => new Vector2(Screen.width / 2f, Screen.height / 2f);

    private static void Touches(params Touch[] touches)
    {
        // All touches given in one call land in the same frame, so both fingers of a pinch are
        // seen together.
        Input.touches.AddRange(touches);
        Frames(1);
    }

    private static Touch Finger(Vector2 position, Vector2 delta, TouchPhase phase) =>
        new Touch { position = position, deltaPosition = delta, phase = phase };

    private static void Tap(int x, int y)
    {
        // The tile's world point is turned into screen pixels through the main camera; a point on
        // the screen's very edge still counts as on screen.
        Vector2 point = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        if (point.x < 0 || point.y < 0 || point.x > Screen.width || point.y > Screen.height)
        {
            Console.WriteLine($"tile ({x}, {y}) is off screen");
            return;
        }
        // Began and Ended go in two separate frames, so a tap takes two frames.
        Touches(Finger(point, Vector2.zero, TouchPhase.Began));
        Touches(Finger(point, Vector2.zero, TouchPhase.Ended));
    }

    /// <summary>
    /// Drags, pinches and right drags each move in this many equal frames.
    /// </summary>
    private const int Steps = 5;

    private static void Drag(float dx, float dy)
    {
        // For "drag 100 50" the step is (20, 10): one Began frame at the centre, five Moved frames
        // ending at centre plus (100, 50), then one Ended frame there, seven frames in all.
        Vector2 step = new Vector2(dx, dy) / Steps, at = Centre;
        Touches(Finger(at, Vector2.zero, TouchPhase.Began));
        for (int i = 0; i < Steps; i++)
            Touches(Finger(at += step, step, TouchPhase.Moved));
        Touches(Finger(at, Vector2.zero, TouchPhase.Ended));
    }

    private static void Pinch(float factor)
    {
        const float half = 100f;
        // The fingers start 200 px apart and each step moves each finger by 100 * (factor - 1) /
        // 5. Factor 2 gives a step of 20 and ends 400 px apart; factor 0.5 gives -10 and ends 100
        // px apart.
        Vector2 offset = new Vector2(half, 0), step = new Vector2(half * (factor - 1) / Steps, 0);
        Touches(Finger(Centre - offset, Vector2.zero, TouchPhase.Began), Finger(Centre + offset, Vector2.zero, TouchPhase.Began));
        for (int i = 0; i < Steps; i++)
        {
            offset += step;
            // The left finger's delta is negated because it moves the opposite way from the right
            // finger.
            Touches(Finger(Centre - offset, step * -1, TouchPhase.Moved), Finger(Centre + offset, step, TouchPhase.Moved));
        }
        Touches(Finger(Centre - offset, Vector2.zero, TouchPhase.Ended), Finger(Centre + offset, Vector2.zero, TouchPhase.Ended));
    }

    private static void RightDrag(float dx, float dy)
    {
        Vector2 step = new Vector2(dx, dy) / Steps;
        Input.mousePosition = Centre;
        // Down is set only for the first frame, at the centre, while held is set again before
        // every moving frame; no frame releases the button after the last step.
        Input.rightButtonDown = Input.rightButtonHeld = true;
        Frames(1);
        for (int i = 0; i < Steps; i++)
        {
            // Each of the five frames moves the mouse by one step, so "rightdrag 50 0" moves it 10
            // px a frame.
            Input.mousePosition += (Vector3)step;
            Input.rightButtonHeld = true;
            Frames(1);
        }
    }

    // The event system's part: a click reaches a button whose object is active, whose Canvas is
    // enabled, under CanvasGroups that are all interactable and block raycasts, and that is
    // interactable itself.
    public static void Click(string name)
    {
        // The first match in creation order wins, which matters because the scene has several
        // objects named Back or PlayAgain: the one that is active, interactable and reachable is
        // the one pressed.
        Button button = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy)
            .Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && b.interactable && Reachable(b.transform));
        if (button == null)
            Console.WriteLine("no button " + name + " can be pressed now");
        else
            button.onClick.Invoke();
    }

    /// <summary>
    /// Walks from the button up to the nearest Canvas, which alone decides through its enabled
    /// flag. CanvasGroups above that Canvas are never checked, and a button with no Canvas above it
    /// is unreachable.
    /// </summary>
    private static bool Reachable(Transform node)
    {
        for (; node != null; node = node.parent)
        {
            CanvasGroup group = node.GetComponent<CanvasGroup>();
            if (group != null && (!group.interactable || !group.blocksRaycasts))
                return false;
            Canvas canvas = node.GetComponent<Canvas>();
            if (canvas != null)
                return canvas.enabled;
        }
        return false;
    }

    // The renderer's part: the enabled canvases, the last OnGUI labels, then the world as the main
    // camera sees it, one character a world unit.
    public static string Show()
    {
        StringBuilder screen = new StringBuilder();
        // Only root objects are candidates, so a Canvas nested under another object is never
        // listed on its own.
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
        {
            Canvas canvas = root.GetComponent<Canvas>();
            CanvasGroup group = root.GetComponent<CanvasGroup>();
            // The root's own activeSelf is checked here, not activeInHierarchy, and a root
            // CanvasGroup at alpha 0 hides the whole canvas.
            if (canvas != null && canvas.enabled && root.activeSelf && (group == null || group.alpha > 0f))
            {
                screen.AppendLine("-- " + root.name);
                ShowUi(root.transform, screen);
            }
        }
        // These are the labels from the last frame's OnGUI, because Engine.Frame empties the list
        // just before calling OnGUI.
        foreach (string label in GUI.labels)
            screen.AppendLine("gui: " + label);
        ShowWorld(screen);
        return screen.ToString();
    }

    private static void ShowUi(Transform node, StringBuilder screen)
    {
        foreach (Transform child in node)
        {
            GameObject o = child.gameObject;
            CanvasGroup group = o.GetComponent<CanvasGroup>();
            // An inactive child or one whose group has alpha 0 is skipped along with everything
            // under it.
            if (!o.activeSelf || (group != null && group.alpha == 0f))
                continue;
            Button button = o.GetComponent<Button>();
            Text text = o.GetComponent<Text>();
            if (button != null)
            {
                // The label joins the text of the button's direct children only; nothing below a
                // button is printed apart from this line.
                string label = string.Join(" ", child.Cast<Transform>().Select(t => t.GetComponent<Text>()).Where(t => t != null).Select(t => t.text));
                screen.AppendLine($"[{o.name}: {label}]" + (button.interactable ? "" : " (disabled)"));
                continue;
            }
            if (text != null)
                screen.AppendLine(text.text);
            if (o.GetComponent<Image>() != null)
                screen.AppendLine($"<{o.name} {child.eulerAngles.z:0}>");
            // A node's own text and image come before its children, so output follows depth-first
            // order.
            ShowUi(child, screen);
        }
    }

    private static void ShowWorld(StringBuilder screen)
    {
        Camera camera = Camera.main;
        // At 1280x720 with an orthographic size of 5, the half width is 5 * 1280 / 720, or about
        // 8.89 units.
        float halfHeight = camera.orthographicSize, halfWidth = halfHeight * Screen.width / Screen.height;
        Vector3 c = camera.transform.position;
        // Each cell is an integer world point, with half a unit of margin. With the camera at x 0,
        // left is ceil(-9.39) = -9 and right is floor(9.39) = 9, giving 19 columns. Vertically,
        // bottom is ceil(-5.5) = -5 and top is floor(5.5) = 5, giving 11 rows.
        int left = (int)Math.Ceiling(c.x - halfWidth - 0.5f), right = (int)Math.Floor(c.x + halfWidth + 0.5f);
        int bottom = (int)Math.Ceiling(c.y - halfHeight - 0.5f), top = (int)Math.Floor(c.y + halfHeight + 0.5f);
        char[,] cells = new char[right - left + 1, top - bottom + 1];
        int[,] orders = new int[right - left + 1, top - bottom + 1];
        for (int x = left; x <= right; x++)
            for (int y = bottom; y <= top; y++)
            {
                cells[x - left, y - bottom] = ' ';
                // Starting at the lowest int lets any sprite claim an empty cell, even one with a
                // negative sorting order such as the background.
                orders[x - left, y - bottom] = int.MinValue;
            }
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            SpriteRenderer sprite = o.GetComponent<SpriteRenderer>();
            if (sprite == null || !sprite.enabled || sprite.sprite == null)
                continue;
            Bounds b = sprite.bounds;
            // A sprite covers every integer point inside its bounds, edges included. A one-unit
            // sprite centred at 2 spans 1.5 to 2.5 and fills only x 2, while one centred at 2.5
            // fills both 2 and 3.
            for (int x = Math.Max(left, (int)Math.Ceiling(b.min.x)); x <= Math.Min(right, (int)Math.Floor(b.max.x)); x++)
                for (int y = Math.Max(bottom, (int)Math.Ceiling(b.min.y)); y <= Math.Min(top, (int)Math.Floor(b.max.y)); y++)
                    if (sprite.sortingOrder > orders[x - left, y - bottom])
                    {
                        orders[x - left, y - bottom] = sprite.sortingOrder;
                        // The cell shows the first character of the sprite's name, which is why
                        // Scene names each sprite with a single character.
                        cells[x - left, y - bottom] = sprite.sprite.name[0];
                    }
        }
        screen.AppendLine($"-- world x {left}..{right} (last digit), y {top}..{bottom}");
        screen.Append("     ");
        for (int x = left; x <= right; x++)
            screen.Append((char)('0' + Math.Abs(x) % 10));
        screen.AppendLine();
        for (int y = top; y >= bottom; y--)
        {
            // Rows are printed from top down, so y grows upward on the screen as it does in the
            // world.
            screen.Append(y.ToString().PadLeft(4)).Append(' ');
            for (int x = left; x <= right; x++)
                screen.Append(cells[x - left, y - bottom]);
            screen.AppendLine();
        }
    }
}
