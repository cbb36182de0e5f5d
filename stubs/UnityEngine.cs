// Stand-in for the Unity engine (UnityEngine), which is not here.
// Only the members that TellaDor's scripts call: a scene of GameObjects and components,
// the math types, and the engine's clock and messages as the host (tests, the example) drives them.
// No physics solver and no renderer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name;

        public virtual string name { get => _name; set => _name = value; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// Only stores the flag; unlike Unity, no OnEnable or OnDisable message is sent.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Unlike Unity, adding a component here runs no Awake or OnEnable and adds no types named
        /// by RequireComponent.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Unlike Unity's default, this also returns components on GameObjects whose activeSelf is
        /// false.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g._components.OfType<T>()).ToArray();

        /// <summary>
        /// Unlike Unity, which by default logs an error for a message no component receives, this
        /// silently skips components without a matching parameterless method.
        /// </summary>
        public void SendMessage(string methodName)
        {
            foreach (var component in _components.ToArray())
            {
                Call(component, methodName);
            }
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (var gameObject in Tree().ToArray())
            {
                gameObject.SendMessage(methodName);
            }
        }

        private IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
            {
                foreach (var gameObject in child.gameObject.Tree())
                {
                    yield return gameObject;
                }
            }
        }

        private static void Call(Component component, string methodName)
        {
            for (var type = component.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method == null)
                {
                    continue;
                }

                try
                {
                    method.Invoke(component, null);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }

                return;
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        /// <summary>
        /// Unlike Unity, setting position or rotation here does not move or turn child transforms.
        /// </summary>
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 right => rotation * Vector3.right;

        public Quaternion localRotation
        {
            get => parent == null ? rotation : Quaternion.Inverse(parent.rotation) * rotation;
            set => rotation = parent == null ? value : parent.rotation * value;
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// The stub has no scale, so unlike Unity the point is only translated and rotated.
        /// </summary>
        public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => (float)Math.Sqrt(Dot(this, this));

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static float Angle(Vector3 from, Vector3 to)
        {
            var lengths = from.magnitude * to.magnitude;
            return lengths == 0 ? 0 : (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / lengths, -1, 1)) * Mathf.Rad2Deg);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;

        public override string ToString() => "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Unity's order: around z, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            return Axis(Vector3.up, y) * Axis(Vector3.right, x) * Axis(Vector3.forward, z);
        }

        private static Quaternion Axis(Vector3 axis, float degrees)
        {
            var half = degrees * Mathf.Deg2Rad / 2;
            var sin = (float)Math.Sin(half);
            return new Quaternion(axis.x * sin, axis.y * sin, axis.z * sin, (float)Math.Cos(half));
        }

        public Vector3 eulerAngles
        {
            get
            {
                var m12 = 2 * (y * z - w * x);
                var m02 = 2 * (x * z + w * y);
                var m22 = 1 - 2 * (x * x + y * y);
                var m10 = 2 * (x * y + w * z);
                var m11 = 1 - 2 * (x * x + z * z);
                var pitch = Math.Asin(Mathf.Clamp(-m12, -1, 1));
                return new Vector3(Degrees(pitch), Degrees(Math.Atan2(m02, m22)), Degrees(Math.Atan2(m10, m11)));
            }
        }

        private static float Degrees(double radians)
        {
            var degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var rotated = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(rotated.x, rotated.y, rotated.z);
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180);
        public const float Rad2Deg = (float)(180 / Math.PI);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Abs(float value) => Math.Abs(value);
        public static float Tan(float radians) => (float)Math.Tan(radians);
        public static int RoundToInt(float value) => (int)Math.Round(value, MidpointRounding.ToEven);

        public static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }

    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezeRotationZ = 512
    }

    public class Rigidbody : Component
    {
        public RigidbodyConstraints constraints { get; set; }
        public float angularDrag { get; set; }

        // No physics solver here: the torque moves nothing.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    public class AnimationCurve
    {
        private readonly Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys.OrderBy(k => k.time).ToArray();
        }

        // Linear between the keys, held at the first and last key outside them.
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0;
            }

            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }

            for (var i = 1; i < _keys.Length; i++)
            {
                if (time <= _keys[i].time)
                {
                    var a = _keys[i - 1];
                    var b = _keys[i];
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            }

            return _keys[_keys.Length - 1].value;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    // The host sets the clock before each frame.
    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Application
    {
        /// <summary>
        /// Unlike Unity, this is the process's working directory, not the application's data
        /// folder.
        /// </summary>
        public static string dataPath = Environment.CurrentDirectory;

        public static event Action quitting;

        /// <summary>
        /// Only raises quitting; unlike Unity, the program keeps running.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}
