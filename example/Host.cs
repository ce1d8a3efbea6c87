/*
 * Drives the game from a text script, one simulated frame per command. Start installs Build as the
 * scene builder, requests the first scene and runs a zero-length frame, at whose end the scene
 * gets built. Do applies one command through the scene's objects or the input set, then advances a
 * frame, whose end clears the pressed keys. show only prints component fields read by reflection
 * and leaves time where it is.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// Runs the game as Unity would: one frame of 0.02 s for each command, input held down for that frame.
public static partial class Host
{
    const float FrameLength = 0.02f;

    /// <summary>
    /// The scene's objects exist once Start returns, but their Awake and Start run in the frame of
    /// the first command.
    /// </summary>
    public static void Start(string scene)
    {
        // Must be set before any frame applies a load, since SceneManager calls build without a
        // null check.
        SceneManager.build = Build;
        SceneManager.LoadScene(scene);
        Engine.Frame(0);
    }

    public static void Do(string line)
    {
        // Empty entries are dropped, so extra spaces are harmless and a blank line returns without
        // a frame.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0) return;
        switch (word[0])
        {
            // A missing argument throws IndexOutOfRangeException, and a key name the enum lacks
            // throws ArgumentException from Enum.Parse.
            case "key": Input.down.Add(Enum.Parse<KeyCode>(word[1])); break;
            case "click": Input.down.Add(KeyCode.Mouse0); break;
            case "move": Find("Player").transform.position = new Vector3(Number(word[1]), Number(word[2]), Number(word[3])); break;
            case "aim": Aim(Find(word[1]).transform.position); break;
            // Find also reaches inactive objects, and SendMessage calls the method on every script
            // of the object that has it.
            case "button": Find(word[1]).SendMessage(word[2]); break;
            case "ui":
                foreach (var handler in Find(word[1]).GetComponents<IPointerClickHandler>())
                    handler.OnPointerClick(new PointerEventData { button = PointerEventData.InputButton.Left });
                break;
            case "wait":
                // The loop runs one frame fewer than the count, and the frame after the switch
                // adds the last: wait 1 gives 50 frames in all, and wait 0 still gives one.
                for (int frames = (int)Math.Round(Number(word[1]) / FrameLength); frames > 1; frames--) Engine.Frame(FrameLength);
                break;
            // Returns before the frame, so inspecting never moves time on.
            case "show": Show(word.Length > 1 ? Find(word[1]) : null); return;
            default: throw new ArgumentException("commands: key NAME, click, move X Y Z, aim NAME, button OBJECT METHOD, ui NAME, wait SECONDS, show [NAME]");
        }
        Engine.Frame(FrameLength);
    }

    // Any object of the scene, active or not.
    public static GameObject Find(string name) => GameObject.scene.Find(g => g.name == name) ?? throw new ArgumentException("no object " + name);

    /// <summary>
    /// Invariant culture, so a decimal point parses whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static void Aim(Vector3 target)
    {
        var camera = GameObject.FindWithTag("PlayerCam").transform;
        var way = target - camera.position;
        // Example: a target 3 ahead and 3 above gives pitch -45 and yaw 0 degrees; a negative x
        // angle tilts Transform.forward upward.
        double pitch = -Math.Atan2(way.y, Math.Sqrt(way.x * way.x + way.z * way.z)), yaw = Math.Atan2(way.x, way.z);
        camera.localEulerAngles = new Vector3((float)(pitch * 180 / Math.PI), (float)(yaw * 180 / Math.PI), 0);
    }

    // What Unity's inspector shows: the object's state and the fields of each of its components.
    static void Show(GameObject g)
    {
        if (g == null)
        {
            Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, time {Time.time:0.##}, timeScale {Time.timeScale}, " +
                $"cursor {(Cursor.visible ? "visible" : "hidden")} {Cursor.lockState} {Text(Cursor.texture)}");
            return;
        }
        Console.WriteLine($"{g.name} ({g.tag}): {(g.activeSelf ? "active" : "inactive")}");
        foreach (var c in g.GetComponents<Component>())
        {
            // Keeps fields declared by Component's subclasses other than MonoBehaviour, so the
            // internal flags of MonoBehaviour and the fields of Object and Component stay out
            // while Behaviour's enabled shows.
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.DeclaringType.IsSubclassOf(typeof(Component)) && f.DeclaringType != typeof(MonoBehaviour));
            Console.WriteLine($"  {c.GetType().Name}: " + string.Join(", ", fields.Select(f => f.Name + " " + Text(f.GetValue(c)))));
        }
    }

    /// <summary>
    /// Example: a LayerMask of 5 with the host's layer names prints Default|Obstacles; a destroyed
    /// object prints null through Object's overloaded ==.
    /// </summary>
    static string Text(object value) => value switch
    {
        UnityEngine.Object o => o == null ? "null" : o.name,
        LayerMask m => string.Join("|", LayerMask.names.Where((layer, i) => (m & 1 << i) != 0)),
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Text)) + "]",
        null => "null",
        _ => value.ToString()
    };
}
