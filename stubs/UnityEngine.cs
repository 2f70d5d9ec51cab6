// A plain stand-in for the Unity engine (namespace UnityEngine), not the engine: only the members that
// GameLogic and its example call. It draws nothing; GameObject runs Awake and OnDestroy as Unity would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int sNextId;
        private readonly int mId = ++sNextId;
        private bool mDestroyed;

        public virtual string name { get; set; }

        public int GetInstanceID()
        {
            return this.mId;
        }

        /// <summary>
        /// Immediate, not at the end of the frame: a component's OnDestroy runs, or every component's of a
        /// GameObject; from then on the object compares equal to null.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                // Every OnDestroy runs while the object's other components still stand, as in Unity.
                foreach (Component component in gameObject.mComponents.ToArray())
                {
                    SendMessage(component, "OnDestroy");
                }
                foreach (Component component in gameObject.mComponents)
                {
                    component.mDestroyed = true;
                }
                gameObject.mComponents.Clear();
            }
            Component destroyed = obj as Component;
            if (destroyed != null)
            {
                destroyed.gameObject.mComponents.Remove(destroyed);
                SendMessage(destroyed, "OnDestroy");
            }
            obj.mDestroyed = true;
        }

        public static bool operator ==(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null || lhs.mDestroyed;
            bool rhsNull = (object)rhs == null || rhs.mDestroyed;
            return lhsNull || rhsNull ? lhsNull && rhsNull : ReferenceEquals(lhs, rhs);
        }

        public static bool operator !=(Object lhs, Object rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return this.mId;
        }

        internal static void SendMessage(Component component, string method)
        {
            MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info != null)
            {
                info.Invoke(component, null);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            this.transform = this.AddComponent<Transform>();
        }

        public Transform transform { get; private set; }

        /// <summary>
        /// Adds what the type's [RequireComponent] attributes name and the object lacks, then the component,
        /// then runs its Awake.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)this.AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (this.GetComponent(require.component) == null)
                {
                    this.AddComponent(require.component);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            this.mComponents.Add(component);
            SendMessage(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)this.GetComponent(typeof(T));
        }

        private Component GetComponent(Type type)
        {
            return this.mComponents.Find(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return this.gameObject.transform; }
        }

        public override string name
        {
            get { return this.gameObject.name; }
            set { this.gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
    }

    /// <summary>
    /// Empty here, unlike Unity's Animator, which plays clips. Nothing writes frames, so they are
    /// set by hand and OnDidApplyAnimationProperties is called afterwards.
    /// </summary>
    public class Animator : Component
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }

    public class Mesh : Object
    {
        private Vector3[] mVertices = new Vector3[0];
        private Vector2[] mUV = new Vector2[0];

        /// <summary>Copied on set and on get, as in Unity.</summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])this.mVertices.Clone(); }
            set { this.mVertices = (Vector3[])value.Clone(); }
        }

        /// <summary>Copied on set and on get, as in Unity.</summary>
        public Vector2[] uv
        {
            get { return (Vector2[])this.mUV.Clone(); }
            set { this.mUV = (Vector2[])value.Clone(); }
        }

        /// <summary>
        /// Not copied here, unlike Unity, whose triangles getter and setter copy the array the way
        /// vertices and uv do in this stub.
        /// </summary>
        public int[] triangles { get; set; }

        /// <summary>Nothing is culled here, so there are no bounds to keep.</summary>
        public void RecalculateBounds()
        {
        }
    }

    public class Shader : Object
    {
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            this.shader = source.shader;
            this.mainTexture = source.mainTexture;
            this.mColors = new Dictionary<string, Color>(source.mColors);
        }

        public Shader shader { get; private set; }
        public Texture2D mainTexture { get; set; }

        public Color color
        {
            get { return this.GetColor("_Color"); }
            set { this.SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            this.mColors[name] = value;
        }

        /// <summary>White until set, the default that 2DAnimDefault.shader gives _Color.</summary>
        public Color GetColor(string name)
        {
            Color value;
            return this.mColors.TryGetValue(name, out value) ? value : Color.white;
        }
    }

    public class Texture2D : Object
    {
        /// <summary>
        /// Keeps only the size, while Unity's constructor also allocates the pixels.
        /// </summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>In pixels from the rect's lower-left corner.</summary>
        public Vector2 pivot { get; private set; }

        /// <summary>The pivot is given as a fraction of the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // No pixels per unit are kept, unlike Unity, where this overload sets 100.
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }

    public class AnimationClip : Object
    {
        /// <summary>Settable here, since the stand-in has no curves to measure.</summary>
        public float length { get; set; }
    }

    public class AnimatorOverrideController : Object
    {
    }

    public static class Resources
    {
        /// <summary>The asset at Resources/&lt;path&gt;.* beside the program, or null when there is none.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(file);
            if (!Directory.Exists(folder) || Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length == 0)
            {
                return null;
            }
            // A new blank T that carries only the file name; unlike Unity, nothing is read from
            // the file.
            T asset = new T();
            asset.name = Path.GetFileName(file);
            return asset;
        }
    }

    public static class Debug
    {
        public static void LogFormat(string format, params object[] args)
        {
            Console.WriteLine(format, args);
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(Vector2 v, float d)
        {
            return new Vector2(v.x * d, v.y * d);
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
    }

    public struct Vector4
    {
        public float x, y, z, w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1, 1, 1, 1); }
        }

        public static Color black
        {
            get { return new Color(0, 0, 0, 1); }
        }

        /// <summary>
        /// Compares each channel exactly, whereas Unity compares colours as Vector4s within a small
        /// tolerance.
        /// </summary>
        public static bool operator ==(Color lhs, Color rhs)
        {
            return lhs.r == rhs.r && lhs.g == rhs.g && lhs.b == rhs.b && lhs.a == rhs.a;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public override bool Equals(object other)
        {
            return other is Color && this == (Color)other;
        }

        public override int GetHashCode()
        {
            return (this.r, this.g, this.b, this.a).GetHashCode();
        }

        /// <summary>
        /// Prints plain numbers, whereas Unity prints RGBA( ) with three decimals for each channel.
        /// </summary>
        public override string ToString()
        {
            return string.Format("({0}, {1}, {2}, {3})", this.r, this.g, this.b, this.a);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type component;

        public RequireComponent(Type component)
        {
            this.component = component;
        }
    }
}
