/*
 * Drives the engine in Unity's place from text commands. Start resets the engine, registers the
 * scenes and loads the main menu at once, and must come before Run. Run turns one line into a
 * click, an input field's text, queued key or cursor input, a hover change, a span of frames or a
 * listing of what is visible. Click and type find their target by name among active objects. Point
 * keeps the hovered object in a static field, so the next point can send it an exit event first.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The host: plays Unity's part. It builds the scenes and prefabs, runs the frame loop and takes the player's commands.
public static class Host
{
    static GameObject pointed;

    public static void Start()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadNow("MainMenuScene");
    }

    // one command as the player types it; what it shows comes back as text
    public static string Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        // rest keeps every word after the command, inner spaces included, so "click Play Button"
        // looks for a button named "Play Button".
        string rest = words.Length > 1 ? line.Trim().Substring(line.Trim().IndexOf(' ') + 1) : "";
        switch (words[0])
        {
            case "click":
                Button button = Find<Button>(rest);
                if (button == null) return "no active button " + rest;
                button.onClick.Invoke();
                return "";
            case "type":
                // The field's name is the second word alone; the words after it become the text,
                // and with none the field is emptied.
                string name = words.Length > 1 ? words[1] : "";
                TMP_InputField field = Find<TMP_InputField>(name);
                if (field == null) return "no active input field " + name;
                field.text = words.Length > 2 ? rest.Substring(rest.IndexOf(' ') + 1) : "";
                return "";
            case "press":
                Input.QueuePress(Key(rest));
                return "";
            case "hold":
                Input.QueueKey(Key(rest), true);
                return "";
            case "release":
                Input.QueueKey(Key(rest), false);
                return "";
            case "cursor":
                if (words.Length < 3) return "cursor needs X and Y";
                Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
                return "";
            case "point":
                Point(GameObject.Find(rest));
                return "";
            case "wait":
                // RunSeconds rounds to whole 1/60 s frames: "wait 0.5" runs 30 frames, and "wait
                // 0.005" runs none.
                Engine.RunSeconds(Number(rest));
                return "";
            case "show":
                return Show();
            case "other":
                return Other(words);
            default:
                return "unknown command " + words[0];
        }
    }

    /// <summary>
    /// The invariant culture makes the decimal mark always '.'; text that isn't a number throws,
    /// and Run doesn't catch it.
    /// </summary>
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// The parse is case-insensitive, so "press space" gives KeyCode.Space; a name that is no
    /// KeyCode throws.
    /// </summary>
    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

    static T Find<T>(string name) where T : Component
    {
        // Returns the first component both named so and active in the hierarchy, so a hidden
        // object with the same name is passed over; with no match it returns null.
        return UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name && c.gameObject.activeInHierarchy);
    }

    static void Point(GameObject target)
    {
        // The old object gets its exit event before the new one gets its enter event; pointing at
        // null after something was pointed at only sends the exit.
        if (pointed != null)
            foreach (IPointerExitHandler h in pointed.GetComponents<IPointerExitHandler>()) h.OnPointerExit(new PointerEventData());
        pointed = target;
        if (target != null)
            foreach (IPointerEnterHandler h in target.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(new PointerEventData());
    }

    static string Other(string[] words)
    {
        switch (words.Length > 1 ? words[1] : "")
        {
            case "host":
                PhotonCloud.OtherHosts(words.Length > 2 ? words[2] : "");
                return "";
            case "join":
                return PhotonCloud.OtherJoins() ? "" : "no room to join";
            case "leave":
                return PhotonCloud.OtherLeaves() ? "" : "nobody to leave";
            default:
                return "unknown command other " + (words.Length > 1 ? words[1] : "");
        }
    }

    // the scene's name and every active text, input field and button, with its text
    public static string Show()
    {
        var sb = new StringBuilder("== " + Engine.ActiveScene + " ==\n");
        foreach (GameObject go in Engine.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            Button button = go.GetComponent<Button>();
            TMP_InputField field = go.GetComponent<TMP_InputField>();
            if (button != null)
            {
                TMP_Text label = go.GetComponentInChildren<TMP_Text>();
                Image image = go.GetComponent<Image>();
                // The colour is shown only for a non-white image: green and red by name, any other
                // colour by Color.ToString.
                string colour = image != null && image.color != Color.white ? " (" + ColourName(image.color) + ")" : "";
                sb.Append("[button] " + go.name + (label != null ? ": " + label.text : "") + colour + "\n");
            }
            else if (field != null)
                sb.Append("[input] " + go.name + ": " + field.text + "\n");
            else if (go.transform.parent == null || go.transform.parent.GetComponent<Button>() == null)
            {
                // This branch is reached only for objects not under a button, since such text is
                // shown as that button's label; multi-line text is joined with " | ".
                foreach (TMP_Text t in go.GetComponents<TMP_Text>())
                    if (t.enabled && t.text != "") sb.Append(go.name + ": " + t.text.TrimEnd('\n').Replace("\n", " | ") + "\n");
                foreach (Text t in go.GetComponents<Text>())
                    if (t.enabled && t.text != "") sb.Append(go.name + ": " + t.text.TrimEnd('\n').Replace("\n", " | ") + "\n");
            }
        }
        return sb.ToString();
    }

    static string ColourName(Color c)
    {
        if (c == Color.green) return "green";
        if (c == Color.red) return "red";
        return c.ToString();
    }
}
