/*
 * Builds game objects, components and assets in code the way the editor does when it loads a scene
 * or prefab. Add and Asset first create the object. They then fill its empty serialized reference
 * fields through Defaults, and only after that run the caller's setter, so the setter sees
 * non-null lists and strings and its values win. The UI helpers stack on UI and Add, and Button
 * puts an Image beside the Button on the same object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// What the editor does when it builds a scene or prefab: objects, components with the values the
/// inspector holds, and UI wired to the game's methods. Art is a blank placeholder.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        // Passing false keeps the local position, rotation and scale, so a new object sits at its
        // parent's origin until the position overload offsets it.
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 position)
    {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>A UI object: its transform is a RectTransform.</summary>
    public static GameObject UI(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>Adds a component with the editor's defaults: serialized lists, arrays, strings and
    /// [Serializable] class fields are never null; then sets the values given.</summary>
    public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        T c = go.AddComponent<T>();
        Defaults(c, 0);
        set?.Invoke(c);
        return c;
    }

    public static T Asset<T>(string name, Action<T> set = null) where T : ScriptableObject
    {
        // The true argument lets a non-public parameterless constructor be used.
        T so = (T)Activator.CreateInstance(typeof(T), true);
        so.name = name;
        Defaults(so, 0);
        set?.Invoke(so);
        return so;
    }

    public static AudioClip Clip(string name) => new AudioClip { name = name };
    public static Sprite Sprite(string name) => new Sprite { name = name };
    public static Material Material(string name) => new Material { name = name };

    static void Defaults(object target, int depth)
    {
        // Each nested [Serializable] object recurses one level deeper; past depth 6 the walk
        // stops, so fields seven levels down stay null and a class that holds its own type cannot
        // recurse forever.
        if (depth > 6) return;
        // Walks from the runtime type up through its bases and stops at the first type from the
        // engine's own assembly, so only fields declared by game types are touched.
        for (Type t = target.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Readonly and [NonSerialized] fields are skipped, and private or protected ones
                // count only with [SerializeField], matching what the inspector serializes.
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                // A field that already holds a value is left alone, so field initializers survive;
                // every value-type field lands here too, since boxing gives a non-null object.
                if (f.GetValue(target) != null) continue;
                Type ft = f.FieldType;
                object value = null;
                // Strings become empty, one-dimensional arrays zero-length and List<T> an empty
                // list; concrete [Serializable] classes with a parameterless constructor are
                // created and then filled in turn, while other types such as dictionaries or
                // multi-dimensional arrays stay null.
                if (ft == typeof(string)) value = "";
                else if (ft.IsArray && ft.GetArrayRank() == 1) value = Array.CreateInstance(ft.GetElementType(), 0);
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft)
                         && ft.IsDefined(typeof(SerializableAttribute), false) && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    value = Activator.CreateInstance(ft);
                    Defaults(value, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }
    }

    public static TextMeshProUGUI Tmp(Transform parent, string name, string text = "", bool active = true)
    {
        return Add<TextMeshProUGUI>(UI(name, parent, active), t => t.text = text);
    }

    public static Text Text(Transform parent, string name, string text = "", bool active = true)
    {
        return Add<Text>(UI(name, parent, active), t => t.text = text);
    }

    public static Image Image(Transform parent, string name, bool active = true)
    {
        return Add<Image>(UI(name, parent, active));
    }

    /// <summary>A button named after the method it calls, wired as in the editor.</summary>
    public static Button Button(Transform parent, string name, UnityAction onClick, bool active = true)
    {
        Button button = Add<Button>(UI(name, parent, active));
        Add<Image>(button.gameObject);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Slider Slider(Transform parent, string name, float max = 1, bool active = true)
    {
        return Add<Slider>(UI(name, parent, active), s => s.maxValue = max);
    }

    public static InputField Field(Transform parent, string name, bool active = true)
    {
        return Add<InputField>(UI(name, parent, active));
    }

    public static List<T> List<T>(params T[] items) => new List<T>(items);
}
