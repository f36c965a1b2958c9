// Stand-in for the Unity engine: renderers, particles, rigidbody, animator, audio, camera and raycast; they keep the values set.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Bounds
{
    public Vector3 center;
    public Vector3 extents;
}

public class Material : Object
{
    private readonly Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

    public Color GetColor(string name) => m_colors.TryGetValue(name, out Color color) ? color : Color.white;
    public void SetColor(string name, Color value) => m_colors[name] = value;
}

public class Texture : Object
{
}

public class Texture2D : Texture
{
}

public class Renderer : Component
{
    [NonSerialized]
    private Material m_material;

    public Bounds bounds;

    /// <summary>Each renderer gets its own material on first use.</summary>
    public Material material
    {
        get => m_material ??= new Material();
        set => m_material = value;
    }
}

public class MeshRenderer : Renderer
{
}

public class TrailRenderer : Renderer
{
}

public class SpriteRenderer : Renderer
{
    public Color color = Color.white;
}

public class LineRenderer : Renderer
{
    public Vector3[] positions = new Vector3[0];

    public void SetVertexCount(int count) => Array.Resize(ref positions, count);
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
}

public class ParticleSystem : Component
{
    internal bool m_emission = true;
    internal ParticleSystem m_birth0;
    internal ParticleSystem m_birth1;

    public float startSize = 1f;
    public Color startColor = Color.white;
    public float duration = 5f;
    public float time;

    public bool isPlaying { get; private set; }
    public EmissionModule emission => new EmissionModule(this);
    public SubEmittersModule subEmitters => new SubEmittersModule(this);

    /// <summary>
    /// This only sets the flag, while Unity's Play emits particles and by default also starts child
    /// systems.
    /// </summary>
    public void Play() => isPlaying = true;

    public void Stop()
    {
        isPlaying = false;
        time = 0f;
    }

    /// <summary>A sub-emitter is a blank child system, made on first use.</summary>
    internal ParticleSystem Birth(ref ParticleSystem a_slot, string a_name)
    {
        if (!a_slot)
        {
            GameObject child = new GameObject(a_name);
            child.transform.SetParent(transform, false);
            a_slot = child.AddComponent<ParticleSystem>();
        }
        return a_slot;
    }

    public struct EmissionModule
    {
        private readonly ParticleSystem m_system;

        internal EmissionModule(ParticleSystem a_system)
        {
            m_system = a_system;
        }

        public bool enabled
        {
            get => m_system.m_emission;
            set => m_system.m_emission = value;
        }
    }

    public struct SubEmittersModule
    {
        private readonly ParticleSystem m_system;

        internal SubEmittersModule(ParticleSystem a_system)
        {
            m_system = a_system;
        }

        public ParticleSystem birth0 => m_system.Birth(ref m_system.m_birth0, "birth0");
        public ParticleSystem birth1 => m_system.Birth(ref m_system.m_birth1, "birth1");
    }
}

public enum ForceMode
{
    Force = 0,
    Impulse = 1,
}

public class Rigidbody : Component
{
    public bool isKinematic;
    /// <summary>
    /// AddForce never changes this value, while in Unity an impulse changes velocity at once.
    /// </summary>
    public Vector3 velocity;

    /// <summary>Nothing moves.</summary>
    public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
    {
    }
}

public class Collision
{
}

public struct AnimatorStateInfo
{
    public float normalizedTime;
}

public abstract class StateMachineBehaviour : ScriptableObject
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }

    public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}

/// <summary>
/// Stores the parameters set. Each frame normalizedTime advances, and every behaviour gets
/// OnStateEnter once, then OnStateUpdate with stateInfo.
/// </summary>
public class Animator : Behaviour
{
    public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

    /// <summary>Seconds the current clip lasts; normalizedTime advances by the frame time over it.</summary>
    public float clipLength = 1f;

    [NonSerialized]
    public AnimatorStateInfo stateInfo;

    [NonSerialized]
    public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

    [NonSerialized]
    private readonly HashSet<StateMachineBehaviour> m_entered = new HashSet<StateMachineBehaviour>();

    /// <summary>
    /// A trigger stays true until it is set again, while Unity clears a trigger once a transition
    /// uses it.
    /// </summary>
    public void SetTrigger(string name) => parameters[name] = true;
    public void SetBool(string name, bool value) => parameters[name] = value;

    internal void Step()
    {
        stateInfo.normalizedTime += Time.deltaTime / clipLength;
        foreach (StateMachineBehaviour behaviour in behaviours.ToArray())
        {
            if (m_entered.Add(behaviour))
                behaviour.OnStateEnter(this, stateInfo, 0);
            behaviour.OnStateUpdate(this, stateInfo, 0);
        }
    }
}

public class AudioClip : Object
{
    public AudioClip(string a_name)
    {
        name = a_name;
    }
}

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public bool loop;

    public bool isPlaying { get; private set; }

    public void Play()
    {
        // isPlaying stays true until Stop, whatever the clip or loop, while in Unity it turns
        // false when a non-looping clip ends.
        isPlaying = true;
        Console.WriteLine("[sound] " + (clip is null ? "" : clip.name));
    }

    public void Stop() => isPlaying = false;
}

public class Camera : Behaviour
{
    public float fieldOfView = 60f;

    /// <summary>The first Camera component created that still exists.</summary>
    public static Camera main => Engine.s_components.Find(c => c is Camera) as Camera;

    /// <summary>Pinhole projection through the screen point, from the camera's position.</summary>
    public Ray ScreenPointToRay(Vector3 pos)
    {
        float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        float aspect = (float)Screen.width / Screen.height;
        Vector3 local = new Vector3((pos.x / Screen.width * 2f - 1f) * tan * aspect, (pos.y / Screen.height * 2f - 1f) * tan, 1f);
        // Unity starts this ray on the near clip plane, while here it starts at the camera's
        // position, so only the directions agree.
        return new Ray(transform.position, transform.rotation * local);
    }
}

public struct Ray
{
    public Vector3 origin;
    public Vector3 direction;

    public Ray(Vector3 origin, Vector3 direction)
    {
        this.origin = origin;
        this.direction = direction.normalized;
    }
}

public struct RaycastHit
{
    public Vector3 point;
    public float distance;
}

public static class Physics
{
    /// <summary>The only collider is the ground plane y = 0; the layer mask is ignored.</summary>
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        if (Math.Abs(ray.direction.y) < 1e-6f)
            return false;
        float distance = -ray.origin.y / ray.direction.y;
        if (distance < 0f || distance > maxDistance)
            return false;
        hitInfo.point = ray.origin + ray.direction * distance;
        hitInfo.distance = distance;
        return true;
    }
}

public struct LayerMask
{
    private static readonly List<string> s_layers = new List<string> { "Default" };

    public static int NameToLayer(string layerName)
    {
        // An unknown name is added as a new layer and gets an index, while Unity returns -1 for a
        // layer that is not defined.
        if (!s_layers.Contains(layerName))
            s_layers.Add(layerName);
        return s_layers.IndexOf(layerName);
    }
}
