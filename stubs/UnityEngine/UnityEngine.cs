// A stand-in for the Unity engine's scripting API, not the engine: no renderer, no physics engine.
// It holds only the members that src/ and example/ call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    // The copy keeps the original's name, which the scripts compare.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = new GameObject(original.name);
        copy.components.Clear();
        foreach (Component c in original.components) {
            Component k = (Component)c.MemberwiseClone();
            k.gameObject = copy;
            copy.components.Add(k);
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    public static void Destroy(GameObject obj, float t) => obj.destroyAt = Time.time + t;
}

public class GameObject : Object
{
    private static readonly List<GameObject> scene = new();
    internal List<Component> components = new();
    internal float destroyAt = float.PositiveInfinity;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        scene.Add(this);
    }

    // The objects in the scene, less those whose Destroy time has come.
    public static List<GameObject> all
    {
        get { scene.RemoveAll(g => Time.time >= g.destroyAt); return scene; }
    }

    public Transform transform => GetComponent<Transform>();

    public T AddComponent<T>() where T : Component, new()
    {
        T c = new T();
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public static GameObject Find(string name) => all.Find(g => g.name == name);

    // Calls the named method, private ones too, on each MonoBehaviour of the object.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>()) {
            MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // A message with no receiving method is skipped silently here; Unity's SendMessage by
            // default logs an error when no component has the method.
            m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
        }
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public new string name => gameObject.name;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
}

public class MonoBehaviour : Component
{
}

public struct AnimatorStateInfo
{
}

public class StateMachineBehaviour : Object
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

// Holds only the parameters; the host plays the states.
public class Animator : Component
{
    private readonly Dictionary<string, bool> parameters = new();
    public void SetBool(string name, bool value) => parameters[name] = value;
    /// <summary>
    /// An unset parameter reads false here with no message, whereas Unity logs a warning that the
    /// parameter does not exist.
    /// </summary>
    public bool GetBool(string name) => parameters.TryGetValue(name, out bool v) && v;
    /// <summary>
    /// A trigger set here stays true until ResetTrigger; Unity's animator clears a trigger itself
    /// when a transition consumes it.
    /// </summary>
    public void SetTrigger(string name) => parameters[name] = true;
    public void ResetTrigger(string name) => parameters[name] = false;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    /// <summary>
    /// Here the position changes at once; Unity's MovePosition moves the body during the next
    /// physics step.
    /// </summary>
    public void MovePosition(Vector2 position) => transform.position = position;
}

public class Collider2D : Component
{
    public bool isTrigger;
}

public class Collision2D
{
    public Collider2D collider;
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public class Sprite : Object
{
    public Rect rect;
}

public struct Rect
{
    public float height;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

    public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
    {
        float d = Distance(current, target);
        if (d <= maxDistanceDelta) {
            return target;
        }
        float f = maxDistanceDelta / d;
        return new Vector2(current.x + (target.x - current.x) * f, current.y + (target.y - current.y) * f);
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Keeps the Euler angles it was made from.
public struct Quaternion
{
    public Vector3 eulerAngles;
    public static Quaternion identity => default;
    public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
}

public static class Input
{
    public static Dictionary<string, float> axes = new();
    public static float GetAxisRaw(string axisName) => axes[axisName];
}

public static class Time
{
    public static float time, deltaTime;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class Random
{
    private static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}
