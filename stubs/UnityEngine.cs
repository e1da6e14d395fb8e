// Stand-in for Unity's engine (UnityEngine), which is not rebuilt here: only the members that src/ and
// example/ call, written from those callers, and Engine, the host's frame loop. It shows and sounds nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o != null && !o.destroyed;

    /// <summary>
    /// Copies only the object's own components, shallowly, and points fields that referred to the
    /// original or its components at the copy. Children are not copied and the copy is always
    /// active, whereas Unity clones the whole hierarchy and keeps the original's active state.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var from = original as GameObject ?? ((Component)original).gameObject;
        var copy = new GameObject(from.name) { tag = from.tag };
        copy.components = from.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        Component Twin(Component c) => copy.components[from.components.IndexOf(c)];
        foreach (var c in copy.components)
        {
            c.gameObject = copy;
            c.started = false;
            foreach (var field in c.GetType().GetFields())
            {
                var value = field.GetValue(c);
                if (value == from)
                    field.SetValue(c, copy);
                else if (value is Component k && k.gameObject == from)
                    field.SetValue(c, Twin(k));
            }
        }
        copy.transform = (Transform)copy.components[0];
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return original is Component own ? Twin(own) : copy;
    }

    /// <summary>
    /// Takes effect at once, removing the object and, through Transform.parent, its children. Unity
    /// delays destruction until after the current Update loop.
    /// </summary>
    public static void Destroy(Object o)
    {
        o.destroyed = true;
        if (o is Component c)
        {
            c.gameObject.components.Remove(c);
            return;
        }
        var g = (GameObject)o;
        g.components.ForEach(k => k.destroyed = true);
        Engine.objects.Remove(g);
        foreach (var child in Engine.objects.Where(x => x.transform.parent == g.transform).ToList())
            Destroy(child);
    }

    public static void DestroyObject(Object o) => Destroy(o);
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public bool active = true;
    internal List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; internal set; }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

    public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);

    /// <summary>
    /// A tag that no object carries just gives an empty array here; Unity throws for a tag that is
    /// not defined in its tag manager.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
}

public class Component : Object
{
    internal bool started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public bool active { get => gameObject.active; set => gameObject.active = value; }
    public Collider collider => GetComponent<Collider>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Animation animation => GetComponent<Animation>();
    public AudioSource audio => GetComponent<AudioSource>();
    public Renderer renderer => GetComponent<Renderer>();

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

    public Component GetComponent(Type type) => gameObject.GetComponent(type);
}

public class MonoBehaviour : Component
{
    public void StartCoroutine(IEnumerator routine) => Engine.Resume((this, routine, 0));

    public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

    IEnumerator Later(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Engine.Send(this, methodName);
    }
}

public class Transform : Component
{
    /// <summary>
    /// Position is kept per object: moving a parent leaves its children where they are, unlike
    /// Unity, where children follow their parent.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation = Quaternion.Euler(0, 0, 0);
    public Transform parent;
    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 forward => rotation * Vector3.forward;

    public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

    public void DetachChildren()
    {
        foreach (var o in Engine.objects.Where(o => o.transform.parent == this))
            o.transform.parent = null;
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new Vector3(0, 0, 1);
    internal float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        var gap = target - current;
        var distance = gap.magnitude;
        return distance <= maxDistanceDelta ? target : current + gap * (maxDistanceDelta / distance);
    }
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
}

// Degrees, Y up, Z forward; Euler turns about Z, then X, then Y.
public struct Quaternion
{
    const float Rad = MathF.PI / 180;
    N.Quaternion q;

    Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));

    public static Quaternion LookRotation(Vector3 forward) =>
        Euler(-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) / Rad,
            MathF.Atan2(forward.x, forward.z) / Rad, 0);

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
        new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

    public static Vector3 operator *(Quaternion rotation, Vector3 v)
    {
        var p = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), rotation.q);
        return new Vector3(p.X, p.Y, p.Z);
    }

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward, right = this * new Vector3(1, 0, 0), up = this * new Vector3(0, 1, 0);
            return new Vector3(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)),
                Degrees(MathF.Atan2(right.y, up.y)));
        }
    }

    static float Degrees(float radians) => (radians / Rad % 360 + 360) % 360;
}

public static class Mathf
{
    public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

    public static float LerpAngle(float a, float b, float t)
    {
        var delta = ((b - a) % 360 + 360) % 360;
        return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
    }

    public static float Sin(float f) => MathF.Sin(f);
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public static class Time
{
    public static float deltaTime, time, timeScale = 1;
}

// The host sets the input of one frame; the engine clears it after the frame.
public static class Input
{
    public static int mouseButtonDown = -1;
    public static Touch[] touches = new Touch[0];

    public static bool GetMouseButtonDown(int button) => button == mouseButtonDown;
}

public struct Touch
{
    public TouchPhase phase;
}

public enum TouchPhase
{
    Began,
}

public static class Application
{
    public static int loadedLevel { get; internal set; }

    public static void LoadLevel(int index) => Engine.levelToLoad = index;
}

public static class Random
{
    static readonly System.Random random = new System.Random();

    public static int Range(int min, int max) => random.Next(min, max);

    public static Vector2 insideUnitCircle
    {
        get
        {
            double angle = random.NextDouble() * 2 * Math.PI, r = Math.Sqrt(random.NextDouble());
            return new Vector2((float)(r * Math.Cos(angle)), (float)(r * Math.Sin(angle)));
        }
    }
}

public class Camera : Component
{
    public static Camera main =>
        GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent(typeof(Camera)) as Camera).FirstOrDefault(c => c);
}

public class Rigidbody : Component
{
    public Vector3 velocity;
    public bool isKinematic, freezeRotation;

    // One fixed step of 0.02 s on a mass of 1.
    public void AddForce(Vector3 force) => velocity += force * 0.02f;
}

// A sphere about its object's position.
public class Collider : Component
{
    public bool enabled = true;
    public float radius = 0.5f;
}

public class Renderer : Component
{
    Material own;
    public Material material => own ??= new Material();
}

public class Material : Object
{
    public Color color;
}

public class Animation : Component
{
    public void Play(string animation) { }

    public void PlayQueued(string animation) { }
}

public class AudioSource : Component
{
    public void Play() { }

    public void PlayOneShot(AudioClip clip) { }
}

public class AudioClip : Object { }

public class GUIText : Component
{
    public string text;
}

public class GUITexture : Component
{
    public Color color;
}

public class TextMesh : Component
{
    public string text;
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class AddComponentMenuAttribute : Attribute
{
    public AddComponentMenuAttribute(string menuName) { }
}

// The host's part of the engine: the scenes by build index and the frame loop, at 60 frames a second.
public static class Engine
{
    public static Action[] scenes;
    internal static List<GameObject> objects = new List<GameObject>();
    internal static int levelToLoad = -1;
    static List<(MonoBehaviour owner, IEnumerator steps, float due)> routines = new();
    static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

    public static void Load(int level)
    {
        objects.ToList().ForEach(Object.Destroy);
        routines.Clear();
        Application.loadedLevel = level;
        scenes[level]();
    }

    public static void Run(float seconds)
    {
        for (var i = 0; i < Math.Round(seconds * 60); i++)
            Frame();
    }

    // Returns whether the frame loaded a level.
    public static bool Frame()
    {
        Time.deltaTime = Time.timeScale / 60;
        Time.time += Time.deltaTime;
        var fresh = Live().Where(c => !c.started).ToList();
        fresh.ForEach(c => c.started = true);
        fresh.ForEach(c => Send(c, "Awake"));
        fresh.ForEach(c => Send(c, "Start"));
        Physics();
        var scripts = Live().Where(c => c.started).ToList();
        scripts.ForEach(c => Send(c, "Update"));
        routines.Where(r => r.due <= Time.time).ToList().ForEach(Resume);
        scripts.ForEach(c => Send(c, "LateUpdate"));
        Input.mouseButtonDown = -1;
        Input.touches = new Touch[0];
        var level = levelToLoad;
        levelToLoad = -1;
        if (level >= 0)
            Load(level);
        return level >= 0;
    }

    static List<Component> Live() => objects.Where(o => o.active).SelectMany(o => o.components).ToList();

    static void Physics()
    {
        var live = Live();
        foreach (var body in live.OfType<Rigidbody>().Where(b => !b.isKinematic))
            body.transform.position += body.velocity * Time.deltaTime;
        var colliders = live.OfType<Collider>().Where(c => c.enabled).ToList();
        var now = new HashSet<(Collider, Collider)>();
        for (var i = 0; i < colliders.Count; i++)
            for (var j = i + 1; j < colliders.Count; j++)
            {
                Collider a = colliders[i], b = colliders[j];
                if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius)
                    now.Add((a, b));
            }
        foreach (var (a, b) in now.Except(touching).ToList())
        {
            Trigger(a, b);
            Trigger(b, a);
        }
        touching = now;
    }

    /// <summary>
    /// Every pair of enabled colliders that starts overlapping gets OnTriggerEnter on both sides.
    /// Unity sends it only when one collider is a trigger and a Rigidbody is involved.
    /// </summary>
    static void Trigger(Collider collider, Collider other)
    {
        foreach (var c in collider.gameObject.components.ToList())
            if (other)
                Send(c, "OnTriggerEnter", other);
    }

    // Messages are found by name; one that returns an IEnumerator runs as a coroutine.
    internal static void Send(Component c, string message, params object[] args)
    {
        // GetMethod finds only public methods, so a private Update or Start is never called here,
        // though Unity calls them.
        if (c && c.GetType().GetMethod(message) is { } m && m.Invoke(c, args) is IEnumerator steps)
            ((MonoBehaviour)c).StartCoroutine(steps);
    }

    // Runs a coroutine to its next yield, unless its object is gone.
    internal static void Resume((MonoBehaviour owner, IEnumerator steps, float due) r)
    {
        routines.Remove(r);
        if (r.owner && r.steps.MoveNext())
            routines.Add((r.owner, r.steps, Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0)));
    }
}

