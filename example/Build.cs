/*
 * Creates GameObjects, UI elements and prefab assets in code. Each UI helper starts from Object
 * with a RectTransform and adds one component, and Button builds on Image and Text. Prefab passes
 * a build callback to Engine.BuildAsset and registers the result under its full path.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// What Unity's editor would hold: objects, UI elements and art placed by the scenes and prefabs
public static class Build
{
    public static GameObject Object(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        // SetParent with worldPositionStays false keeps the new object's local transform as it is,
        // instead of adjusting it to hold its world position.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component
    {
        return go.AddComponent<T>();
    }

    public static GameObject Canvas(string name, Transform parent = null)
    {
        return Object(name, parent, typeof(RectTransform));
    }

    public static Sprite Sprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static TextMeshProUGUI Text(Transform parent, string name, string text)
    {
        var t = Object(name, parent, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Image Image(Transform parent, string name, string sprite = null)
    {
        var image = Object(name, parent, typeof(RectTransform)).AddComponent<Image>();
        if (sprite != null) image.sprite = Sprite(sprite);
        return image;
    }

    public static Button Button(Transform parent, string name, string label, string sprite = null)
    {
        Image image = Image(parent, name, sprite);
        // A null label gives a button with only its image and no Text child, as the hero portraits
        // use.
        if (label != null) Text(image.transform, "Text", label);
        return image.gameObject.AddComponent<Button>();
    }

    public static TMP_InputField Input(Transform parent, string name)
    {
        return Object(name, parent, typeof(RectTransform)).AddComponent<TMP_InputField>();
    }

    public static GameObject Prefab(string path, Action<GameObject> build, params Type[] components)
    {
        // The asset name is the part after the last slash, so "Weapons/Sword" gives "Sword". With
        // no slash, LastIndexOf returns -1 and the whole path is kept.
        GameObject prefab = Engine.BuildAsset(path.Substring(path.LastIndexOf('/') + 1), build, components);
        Resources.Register(path, prefab);
        return prefab;
    }
}
