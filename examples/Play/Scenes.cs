using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the scene files and the player give in Unity: the registered scenes, the persistent
/// objects, and the inspector's wiring of serialized fields.
/// </summary>
public static class Scenes
{
    public static bool Touch;

    /// <summary>A fresh engine on the data folder with both scenes registered.</summary>
    public static void Start(string dataPath, int seed)
    {
        EngineHost.Reset(dataPath);
        UnityEngine.Random.InitState(seed);
        EngineHost.SetLayerName(8, "Player");
        EngineHost.SetLayerName(9, "EnemyBase");
        EngineHost.SetLayerName(10, "EnemyDamagable");
        EngineHost.RegisterScene("Home", 0, HomeScene.Build);
        EngineHost.RegisterScene("NewLevelScene", 1, LevelScene.Build);
    }

    /// <summary>The "plug" and "bgm" objects, made with the first scene and kept across scenes.</summary>
    public static void Persistent()
    {
        if (GameObject.FindWithTag("plug") != null) return;
        GameObject plug = Obj("plug", null, "plug");
        plug.AddComponent<PluginManagerBase>().showAd = true;
        plug.AddComponent<MyIAPManager>();
        GameObject bgm = Obj("bgm", null, "bgm");
        bgm.AddComponent<BGMManager>().Set("_audioSource", Sound(bgm, "intro"));
    }

    public static GameObject Obj(string name, Transform parent = null, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name);
        g.tag = tag;
        g.layer = layer;
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject g = Obj(name, parent);
        g.transform.localPosition = localPosition;
        return g;
    }

    /// <summary>A UI element: a GameObject with a RectTransform.</summary>
    public static GameObject Ui(string name, Transform parent, bool active = true)
    {
        GameObject g = Obj(name, parent);
        g.AddComponent<RectTransform>();
        g.SetActive(active);
        return g;
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text t = Ui(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Slider Bar(string name, Transform parent, float max = 1f)
    {
        Slider s = Ui(name, parent).AddComponent<Slider>();
        s.maxValue = max;
        return s;
    }

    public static AudioSource Sound(GameObject g, string clip)
    {
        AudioSource a = g.AddComponent<AudioSource>();
        a.clip = new AudioClip(clip, 1f);
        return a;
    }

    /// <summary>Sets a serialized field as the inspector does; "a.b" reaches into a serialized class value.</summary>
    public static T Set<T>(this T target, string path, object value)
    {
        object owner = target;
        string[] names = path.Split('.');
        for (int i = 0; i < names.Length; i++)
        {
            FieldInfo f = Field(owner.GetType(), names[i]);
            if (i == names.Length - 1)
            {
                f.SetValue(owner, value);
            }
            else
            {
                object inner = f.GetValue(owner) ?? Activator.CreateInstance(f.FieldType);
                f.SetValue(owner, inner);
                owner = inner;
            }
        }
        return target;
    }

    static FieldInfo Field(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (f != null) return f;
        }
        throw new MissingFieldException(type.Name, name);
    }
}
