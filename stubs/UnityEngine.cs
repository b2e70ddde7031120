// A plain stand-in for the Unity engine, not the engine: only the UnityEngine and UnityEngine.UI
// members that src/, example/ and the tests call. Engine is the stand-in's own player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Numerics = System.Numerics;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object, or none, tests false.
    public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

    /// <summary>
    /// Unlike Unity, which names the copy of the root "(Clone)" after the original, this stub keeps
    /// the original name on every copy; the fruit-name test depends on that.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Transform parent) => Copy(original, parent, null);

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        Copy(original, parent, transform => (transform.position, transform.rotation) = (position, rotation));

    public static void Destroy(Object obj, float t) => Engine.destroys.Add((Engine.time + t, obj));

    // Copies the whole hierarchy with its field values; a reference to a part of the original
    // points at the copy's own part. Awake runs on the copy once it is placed.
    static T Copy<T>(T original, Transform parent, Action<Transform> place) where T : Object
    {
        GameObject root = original as GameObject ?? (original as Component).gameObject;
        // MemberwiseClone copies every field, private and non-serialized ones included. Unity
        // copies only serialized fields, so a private non-serialized field on a copy would hold
        // its default there.
        Dictionary<Object, Object> copies = root.Hierarchy().ToDictionary(part => part, part => (Object)part.MemberwiseClone());
        foreach (Object copy in copies.Values)
            for (Type type = copy.GetType(); type != typeof(object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(copy, Remap(field.GetValue(copy), copies));
        Transform transform = ((GameObject)copies[root]).transform;
        transform.SetParent(parent);
        place?.Invoke(transform);
        Engine.Add(transform.gameObject);
        return (T)copies[original];
    }

    static object Remap(object value, Dictionary<Object, Object> copies)
    {
        if (value is Object part) return copies.TryGetValue(part, out Object copy) ? copy : part;
        if (value is not IList list || value is Array) return value;
        IList copied = (IList)Activator.CreateInstance(value.GetType());
        foreach (object item in list) copied.Add(Remap(item, copies));
        return copied;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new();

    public GameObject(string name) { this.name = name; AddComponent<Transform>(); }
    public Transform transform => (Transform)components[0];

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    internal IEnumerable<Object> Hierarchy() =>
        new Object[] { this }.Concat(components).Concat(transform.children.SelectMany(child => child.gameObject.Hierarchy()));
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.components.OfType<T>().FirstOrDefault();
}

// Parents' scale is not applied to their children's world position.
public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new Vector3(1, 1, 1);
    internal List<Transform> children = new();

    internal Transform parent;
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    // Keeps the local values, as Unity's SetParent(parent, false) does.
    internal void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }

    public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);
}

public class MonoBehaviour : Component
{
    internal bool started;

    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    public static void print(object message) => Console.WriteLine(message);
}

// The stand-in's player loop. Prefabs are never loaded, so they get no Awake, Start or Update.
public static class Engine
{
    internal static float time;
    static readonly List<MonoBehaviour> live = new();
    internal static readonly List<(float due, Object obj)> destroys = new();

    // Replaces the scene that ran before; Awake runs on every behaviour under the roots.
    public static void LoadScene(params GameObject[] roots)
    {
        live.Clear();
        destroys.Clear();
        time = 0;
        foreach (GameObject root in roots) Add(root);
    }

    internal static void Add(GameObject root)
    {
        List<MonoBehaviour> behaviours = root.Hierarchy().OfType<MonoBehaviour>().ToList();
        live.AddRange(behaviours);
        behaviours.ForEach(behaviour => behaviour.Call("Awake"));
    }

    public static void Frame(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        foreach (MonoBehaviour behaviour in live.ToList().Where(behaviour => behaviour))
        {
            if (!behaviour.started)
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            behaviour.Call("Update");
        }
        foreach ((float due, Object obj) in destroys.Where(destroy => destroy.due <= time).ToList())
        {
            destroys.Remove((due, obj));
            (obj as GameObject)?.transform.SetParent(null);
            foreach (Object part in (obj as GameObject)?.Hierarchy() ?? new[] { obj }) part.destroyed = true;
        }
    }
}

public static class Time { public static float deltaTime; }

public static class Mathf { public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max); }

public static class Random { public static int Range(int min, int max) => System.Random.Shared.Next(min, max); }

public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

// Rotations are System.Numerics quaternions; Euler turns about Z, then X, then Y.
public struct Quaternion
{
    Numerics.Quaternion q;

    public static Quaternion identity => new Quaternion { q = Numerics.Quaternion.Identity };

    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion { q = Numerics.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180) };

    public static Quaternion Inverse(Quaternion rotation) => new Quaternion { q = Numerics.Quaternion.Inverse(rotation.q) };
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };

    public static Vector3 operator *(Quaternion rotation, Vector3 point)
    {
        Numerics.Vector3 turned = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.q);
        return new Vector3(turned.X, turned.Y, turned.Z);
    }
}

/// <summary>
/// This Color has no alpha. Unity's Color has a fourth field, a, which its three-argument
/// constructor sets to 1.
/// </summary>
public struct Color
{
    public float r, g, b;

    public Color(float r, float g, float b) => (this.r, this.g, this.b) = (r, g, b);
    public static Color red => new Color(1, 0, 0);
    public static Color magenta => new Color(1, 0, 1);
    public static Color blue => new Color(0, 0, 1);
    public static Color cyan => new Color(0, 1, 1);
    public static Color green => new Color(0, 1, 0);
    public static Color yellow => new Color(1, 1, 0);

    public static Color Lerp(Color from, Color to, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t);
    }
}

public class Camera : Component { }

public class AudioClip : Object { }

/// <summary>
/// No sound is played. The clip's name is written to the console instead, and the example and the
/// tests read it from there.
/// </summary>
public class AudioSource : Component { public void PlayOneShot(AudioClip clip) => Console.WriteLine("Sound: " + clip.name); }

public class Material : Object
{
    readonly Dictionary<string, Color> colors = new();
    public void SetColor(string property, Color color) => colors[property] = color;
    public Color GetColor(string property) => colors[property];
}

// No mesh is drawn: the art is missing, and the renderer only holds its own material.
public class MeshRenderer : Component
{
    Material instance;
    /// <summary>
    /// The first access creates a new, empty material, so GetColor throws for any property not yet
    /// set. Unity's renderer.material instead returns a copy of the renderer's shared material.
    /// </summary>
    public Material material => instance ??= new();
}
