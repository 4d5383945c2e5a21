/*
 * Runs a scene through Engine in response to one-line text commands and returns what those
 * commands print. The constructor installs Scenes.Build as the scene builder, starts the first
 * scene and runs its first frame, so it must run before any call to Do. Do sends console output to
 * a buffer while Run dispatches the command; each command advances the game by one or more frames
 * of FRAME_TIME. Look and Describe list the visible objects. m_bQuit is set when the application
 * quits, and both Do and the wait loop stop advancing frames once it is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: starts a scene and carries out the commands click, key, draw, tap,
/// wait and look, returning what they print.
/// </summary>
public class Game
{
    /// <summary>
    /// Every frame advances by one thirtieth of a second, so "wait 1" runs 30 frames.
    /// </summary>
    public const float FRAME_TIME = 1.0f / 30.0f;
    /// <summary>
    /// Set only by the Application.quitting handler; it is public so the caller can stop sending
    /// commands.
    /// </summary>
    public bool m_bQuit;

    /// <summary>
    /// The builder is assigned before Engine.Start is called, and the quitting handler is attached
    /// before any frame runs. The final frame shows the starting scene before the first command,
    /// just as Do does after a scene change.
    /// </summary>
    public Game(string sPrefsFile, string sScene = "MainMenu")
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Start(sScene, sPrefsFile);
        Application.quitting += () => m_bQuit = true;
        Engine.Frame(FRAME_TIME);
    }

    /// <summary>
    /// Console.Out points at a buffer for the whole command, so text written by the command and by
    /// any script during its frames ends up in the returned string. An empty or blank line splits
    /// into no words, and Run then prints the help line.
    /// </summary>
    public string Do(string sLine)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            // The name is taken before the command so that a scene change can be detected
            // afterwards.
            string sScene = SceneManager.GetActiveScene().name;
            Run(sLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            // A new scene shows itself after its first frame.
            if (SceneManager.GetActiveScene().name != sScene && !m_bQuit)
            {
                Engine.Frame(FRAME_TIME);
            }
        }
        finally
        {
            // Done in finally so the real console comes back even if Run throws; in that case the
            // exception propagates and the buffered text is not returned.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    private void Run(string[] aWords)
    {
        // Missing words become empty strings. Words after the second are used only by draw.
        string sCommand = aWords.Length > 0 ? aWords[0] : string.Empty;
        string sArgument = aWords.Length > 1 ? aWords[1] : string.Empty;
        if (sCommand == "click")
        {
            // The button is pressed inside the frame's callback and not between frames.
            Engine.Frame(FRAME_TIME, () => Click(sArgument));
        }
        else if (sCommand == "key" && sArgument == "escape")
        {
            Engine.PressEscape();
            Engine.Frame(FRAME_TIME);
        }
        else if (sCommand == "draw" && aWords.Length > 2)
        {
            List<Vector2> points = aWords.Skip(1).Select(w => w.Split(',')).Select(p => new Vector2(Number(p[0]), Number(p[1]))).ToList();
            Engine.Frame(FRAME_TIME, () => Engine.Pointer(EventTriggerType.BeginDrag, points[0]));
            foreach (Vector2 point in points.Skip(1))
            {
                Engine.Frame(FRAME_TIME, () => Engine.Pointer(EventTriggerType.Drag, point));
            }
            Engine.Frame(FRAME_TIME, () => Engine.Pointer(EventTriggerType.EndDrag, points.Last()));
        }
        else if (sCommand == "tap")
        {
            Engine.Frame(FRAME_TIME, () => Tap(sArgument));
        }
        else if (sCommand == "wait")
        {
            // Seconds are rounded to whole frames: 0.1 / (1/30) = 3 frames, 0.01 gives 0.3 and
            // rounds to 0 frames, and a negative value runs none. The loop also stops early once
            // the game quits.
            for (int i = (int)Math.Round(Number(sArgument) / FRAME_TIME); i > 0 && !m_bQuit; i--)
            {
                Engine.Frame(FRAME_TIME);
            }
        }
        else if (sCommand == "look")
        {
            Look();
        }
        else
        {
            Console.WriteLine("commands: click NAME, key escape, draw X,Y X,Y ..., tap NAME, wait SECONDS, look");
        }
    }

    // Presses the UI button of that name, if shown and interactable.
    private static void Click(string sName)
    {
        // Takes the first object in Engine.Live() whose name matches exactly. The message tells
        // "no button found" apart from "button disabled or not interactable".
        Button button = Find(o => o.name == sName)?.GetComponent<Button>();
        if (button == null || !button.enabled || !button.interactable)
        {
            Console.WriteLine(sName + (button == null ? " is not shown" : " is not interactable"));
            return;
        }
        button.onClick.Invoke();
    }

    // Clicks the world object whose name starts with sName.
    private static void Tap(string sName)
    {
        // Matches on a name prefix, but only objects with at least one MonoBehaviour qualify, and
        // the first match in Engine.Live() order wins.
        GameObject target = Find(o => o.name.StartsWith(sName) && o.GetComponent<MonoBehaviour>() != null);
        if (target == null)
        {
            Console.WriteLine(sName + " is not shown");
            return;
        }
        Engine.Click(target);
    }

    private static GameObject Find(Func<GameObject, bool> match)
    {
        return Engine.Live().FirstOrDefault(match);
    }

    private static float Number(string sText)
    {
        // Invariant culture makes "0.5" parse with a dot whatever the machine's locale is.
        return float.Parse(sText, CultureInfo.InvariantCulture);
    }

    private static string Format(float d)
    {
        // Two decimals with a dot, for example 3.14159 becomes "3.14".
        return d.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static string At(Transform transform)
    {
        // Prints world x and y only; z is left out.
        return " at (" + Format(transform.position.x) + ", " + Format(transform.position.y) + ")";
    }

    // Prints the scene, then each active object that shows something.
    private static void Look()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // Holds enemies, power-ups and everything under them. A child is skipped only if its
        // parent was marked earlier in the enumeration, and because children are marked as well,
        // grandchildren are skipped too.
        HashSet<GameObject> shown = new HashSet<GameObject>();
        foreach (GameObject obj in Engine.Live().ToList())
        {
            if (obj.transform.parent != null && shown.Contains(obj.transform.parent.gameObject))
            {
                shown.Add(obj);
                continue;
            }
            // An enemy or power-up is printed as a single line that already covers its children.
            if (obj.GetComponent<IEnemy>() != null || obj.GetComponent<PowerUp>() != null)
            {
                shown.Add(obj);
                Console.WriteLine(Describe(obj));
                continue;
            }
            // Collects descriptors for any other object; the object is printed only if at least
            // one descriptor applies.
            StringBuilder parts = new StringBuilder();
            Text text = obj.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
            {
                // Newlines are escaped so each object stays on one output line.
                parts.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
            }
            Button button = obj.GetComponent<Button>();
            if (button != null)
            {
                parts.Append(button.interactable ? " button" : " button locked");
            }
            Image image = obj.GetComponent<Image>();
            if (image != null && image.enabled)
            {
                // An image with a sprite prints its sprite name. An image without a sprite prints
                // its fill, for example "fill 0.00", but only when there is no button; a button's
                // own blank image adds nothing.
                parts.Append(image.sprite != null ? " image " + image.sprite.name : button == null ? " fill " + Format(image.fillAmount) : string.Empty);
            }
            SpriteRenderer sprite = obj.GetComponent<SpriteRenderer>();
            if (sprite != null && sprite.enabled && sprite.sprite != null)
            {
                parts.Append(" sprite " + sprite.sprite.name + At(obj.transform));
            }
            ParticleSystem particles = obj.GetComponent<ParticleSystem>();
            if (particles != null && particles.isPlaying)
            {
                parts.Append(" particles");
            }
            LineRenderer line = obj.GetComponent<LineRenderer>();
            if (line != null && line.positionCount > 0)
            {
                parts.Append(" line of " + line.positionCount + " points");
            }
            Camera camera = obj.GetComponent<Camera>();
            if (camera != null)
            {
                // The background is the camera Animator's state name, and it is empty when there
                // is no Animator.
                parts.Append(" camera size " + Format(camera.orthographicSize) + " background " + obj.GetComponent<Animator>()?.state);
            }
            AudioSource audio = obj.GetComponent<AudioSource>();
            if (audio != null && audio.clip != null)
            {
                parts.Append(" music " + audio.clip.name + " volume " + Format(audio.volume));
            }
            if (parts.Length > 0)
            {
                Console.WriteLine(obj.name + ":" + parts);
            }
        }
    }

    // An enemy or power-up: its position, its symbols left to right and its other shown parts.
    private static string Describe(GameObject obj)
    {
        // Members walks the object and all its descendants. Active parts are sorted by world x,
        // and ties keep depth-first order because OrderBy is stable. Hit symbols print their
        // current sprite name, or "-" when they have none. For a KingGhostEnemy, the pieces come
        // out as "Ghost KingGhost Ghost", from children at x -4, 0 and 4, while its own disabled
        // renderer is skipped.
        List<Transform> parts = Members(obj.transform).Where(t => t.gameObject.activeInHierarchy).OrderBy(t => t.position.x).ToList();
        IEnumerable<string> symbols = parts.Where(t => t.GetComponent<HitSymbol>() != null)
            .Select(t => t.GetComponent<SpriteRenderer>().sprite?.name ?? "-");
        IEnumerable<string> pieces = parts.Where(t => t.GetComponent<HitSymbol>() == null)
            .Select(t => t.GetComponent<SpriteRenderer>())
            .Where(r => r != null && r.enabled && r.sprite != null).Select(r => r.sprite.name)
            .Concat(parts.Select(t => t.GetComponent<Text>()).Where(t => t != null && t.text.Length > 0).Select(t => "\"" + t.text.Replace("\n", "\\n") + "\""));
        // The body is the first enabled renderer in depth-first order, whether or not its object
        // is active. Alpha is printed only when it is not exactly 1.
        SpriteRenderer body = Members(obj.transform).Select(t => t.GetComponent<SpriteRenderer>()).FirstOrDefault(r => r != null && r.enabled);
        string sAlpha = body != null && body.material.color.a != 1.0f ? " alpha " + Format(body.material.color.a) : string.Empty;
        // An object with a PowerUp is labelled a power-up even if it also has an IEnemy component.
        string sKind = obj.GetComponent<PowerUp>() != null ? "power-up " : "enemy ";
        return sKind + obj.name + At(obj.transform) + sAlpha + ": " + string.Join(" ", symbols) + " | " + string.Join(" ", pieces);
    }

    private static IEnumerable<Transform> Members(Transform transform)
    {
        // Depth-first pre-order: the transform itself comes first, then each child's subtree,
        // using Transform's enumeration of its children.
        return new[] { transform }.Concat(transform.Cast<Transform>().SelectMany(Members));
    }
}
