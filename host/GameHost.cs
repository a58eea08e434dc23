using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the scene table and prefabs, the frame loop, and the input device and screen
/// through typed lines: click NAME (a button's name or its label, spaces allowed), type NAME TEXT,
/// axis NAME VALUE, button NAME [SECONDS], drag NAME DX DY (a swipe over that object), pick NAME OPTION (a
/// dropdown's option by its text), wait SECONDS, show, load SCENE (plays that scene, as the editor's Play
/// does on an open scene), quit.
/// </summary>
public static class GameHost
{
    /// <summary>Registers the scenes and prefabs of the build.</summary>
    public static void Boot()
    {
        for (int i = 0; i < Scenes.All.Length; i++) SceneManager.RegisterScene(i, Scenes.All[i].name, Scenes.All[i].build);
        Prefabs.Register();
    }

    /// <summary>Boots and loads scene 0, as the engine does at start.</summary>
    public static void Start()
    {
        Boot();
        SceneManager.LoadScene(0);
        EngineLoop.Frame();
    }

    /// <summary>Runs one typed line; false when it asks to quit.</summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? words[1] : "";
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                return true;
            case "show":
                Show(output);
                return true;
            case "click":
                string label = (arg + " " + rest).Trim();
                Button button = Find<Button>(label);
                if (button == null) output.WriteLine("no button " + label);
                else button.OnPointerClick(new PointerEventData(EventSystem.current));
                break;
            case "type":
                if (!Type(arg, rest)) output.WriteLine("no input field " + arg);
                break;
            case "drag":
                string[] delta = rest.Split(' ');
                if (!Drag(arg, new Vector2(float.Parse(delta[0], CultureInfo.InvariantCulture), float.Parse(delta[1], CultureInfo.InvariantCulture))))
                    output.WriteLine("no drag handler " + arg);
                break;
            case "pick":
                Dropdown dropdown = Find<Dropdown>(arg);
                int option = dropdown == null ? -1 : dropdown.options.FindIndex(o => o.text == rest);
                if (option < 0) output.WriteLine("no option " + rest + " in " + arg);
                else dropdown.value = option;
                break;
            case "load":
                // The editor's Play on an open scene runs the game's test mode, offline.
                RougeGameManager.GetInstance().isTesting = PhotonNetwork.offlineMode = true;
                SceneManager.LoadScene(arg);
                break;
            case "axis":
                string axis = (arg + " " + rest).Trim();
                int split = axis.LastIndexOf(' ');
                Input.SetAxis(axis.Substring(0, split), float.Parse(axis.Substring(split + 1), CultureInfo.InvariantCulture));
                break;
            case "button":
                Press(arg, rest == "" ? 0f : float.Parse(rest, CultureInfo.InvariantCulture));
                return true;
            default:
                output.WriteLine("unknown command: " + words[0]);
                return true;
        }
        EngineLoop.Frame();
        return true;
    }

    /// <summary>A press of a ControlFreak2 button, a key (KeyCode name) or a mouse button (Mouse0..2),
    /// held for the seconds given (else one frame).</summary>
    static void Press(string name, float seconds)
    {
        Action<bool> set;
        if (Enum.TryParse(name, out KeyCode key)) set = down => Input.SetKey(key, down);
        else if (name.StartsWith("Mouse") && int.TryParse(name.Substring(5), out int mouse)) set = down => Input.SetMouseButton(mouse, down);
        else set = down => Input.SetButton(name, down);
        set(true);
        EngineLoop.Frame();
        EngineLoop.Run(seconds);
        set(false);
        EngineLoop.Frame();
    }

    /// <summary>A swipe over the object of that name, as the event system delivers it: begin-drag and
    /// drag with the whole move, then end-drag the next frame, to the object's handlers.</summary>
    static bool Drag(string name, Vector2 delta)
    {
        MonoBehaviour[] handlers = Objects().Where(o => Named(o.transform, name))
            .Select(o => o.GetComponents<MonoBehaviour>()).FirstOrDefault(h => h.Any(b => b is IDragHandler));
        if (handlers == null) return false;
        PointerEventData swipe = new PointerEventData(EventSystem.current) { delta = delta };
        foreach (IBeginDragHandler h in handlers.OfType<IBeginDragHandler>()) h.OnBeginDrag(swipe);
        foreach (IDragHandler h in handlers.OfType<IDragHandler>()) h.OnDrag(swipe);
        EngineLoop.Frame();
        foreach (IEndDragHandler h in handlers.OfType<IEndDragHandler>()) h.OnEndDrag(swipe);
        return true;
    }

    static bool Type(string name, string text)
    {
        InputField field = Find<InputField>(name);
        if (field == null) return false;
        field.ActivateInputField();
        if (!field.isFocused) return true;
        field.text = text;
        field.DeactivateInputField();
        return true;
    }

    /// <summary>The first active component of that type on an object with that name (or path end);
    /// else the one nearest above a text that reads that name (a list row's label).</summary>
    public static T Find<T>(string name) where T : Component
    {
        T named = Objects().Select(o => o.GetComponent<T>())
            .FirstOrDefault(c => c != null && Named(c.transform, name));
        if (named != null) return named;
        foreach (GameObject label in Objects().Where(o => o.GetComponent<TMP_Text>()?.text == name || o.GetComponent<Text>()?.text == name))
            for (Transform t = label.transform; t != null; t = t.parent)
            {
                T near = t.GetComponent<T>() ?? t.GetComponentsInChildren<T>().FirstOrDefault(c => c.transform.parent == t);
                if (near != null) return near;
            }
        return null;
    }

    static IEnumerable<GameObject> Objects()
    {
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct())
            foreach (Transform t in root.GetComponentsInChildren<Transform>())
                yield return t.gameObject;
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    /// <summary>Whether the object has that name, or its path ends with it.</summary>
    static bool Named(Transform t, string name) => t.name == name || PathOf(t).EndsWith("/" + name);

    /// <summary>The screen: each active object that shows a text or takes input, with its text.</summary>
    public static void Show(TextWriter output)
    {
        output.WriteLine("== " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Objects())
        {
            List<string> parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Behaviour b && !b.enabled) continue;
                if (c is Text text) parts.Add("\"" + text.text + "\"");
                else if (c is TMP_Text tmp) parts.Add("\"" + tmp.text + "\"");
                else if (c is TextMesh mesh) parts.Add("\"" + mesh.text + "\"");
                else if (c is InputField field) parts.Add("[input \"" + field.text + "\"]");
                else if (c is Button) parts.Add("[button]");
                else if (c is Slider slider) parts.Add("[slider " + slider.value.ToString("0.##", CultureInfo.InvariantCulture) + "]");
                else if (c is Dropdown dropdown && dropdown.options.Count > 0) parts.Add("[dropdown " + dropdown.options[dropdown.value].text + "]");
            }
            if (parts.Count > 0) output.WriteLine(PathOf(go.transform) + " " + string.Join(" ", parts));
        }
    }
}
