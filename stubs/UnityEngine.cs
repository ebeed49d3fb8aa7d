// A plain stand-in for the game engine, so that the scripts in src/ build and run here: only the
// members they call, and the few that the host in example/ needs. No rendering, no physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private static readonly List<Object> doomed = new List<Object>();

        public virtual string name { get; set; }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return SceneManager.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Only a GameObject can be copied: any other Object fails the cast, whereas Unity also
        /// clones components.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copies = new Dictionary<object, object>();
            Copy((GameObject)(object)original, null, copies);
            foreach (Component copy in copies.Values.OfType<Component>())
            {
                for (Type type = copy.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value != null && copies.TryGetValue(value, out object mapped))
                        {
                            field.SetValue(copy, mapped);
                        }
                    }
                }
            }
            return (T)copies[original];
        }

        private static void Copy(GameObject original, Transform parent, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            copy.transform.position = original.transform.position;
            copy.transform.eulerAngles = original.transform.eulerAngles;
            copy.transform.parent = parent;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (Component component in original.components.Where(c => c is not Transform))
            {
                // A shallow copy: lists and other references that point outside the copied
                // hierarchy stay shared with the original, whereas Unity gives the copy its own
                // serialized lists.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
        }

        public static void Destroy(Object obj)
        {
            doomed.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                SceneManager.objects.Remove(gameObject);
                gameObject.transform.children.ForEach(child => DestroyImmediate(child.gameObject));
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        public static void DestroyDoomed()
        {
            doomed.ForEach(DestroyImmediate);
            doomed.Clear();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Calls neither Awake nor OnEnable; Unity calls Awake at once. Here the script's first
            // message is Start, sent by the host.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            // Only sets the flag; Unity would also send OnEnable or OnDisable.
            activeSelf = value;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform up;
        private Vector3 place;
        public Vector3 eulerAngles;

        public Vector3 position
        {
            get { return place; }
            set
            {
                children.ForEach(child => child.position += value - place);
                place = value;
            }
        }

        public Transform parent
        {
            get { return up; }
            set
            {
                up?.children.Remove(this);
                up = value;
                up?.children.Add(this);
            }
        }

        public void Rotate(Vector3 eulers)
        {
            eulerAngles += eulers;
            foreach (Transform child in children)
            {
                child.position = place + Turn(child.position - place, eulers);
                child.Rotate(eulers);
            }
        }

        // Euler angles are added up whichever space is named.
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Rotate(eulers);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - place;
            eulerAngles = new Vector3(-Degrees(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), Degrees(d.x, d.z), 0);
        }

        private static float Degrees(float y, float x)
        {
            return MathF.Atan2(y, x) * 180 / MathF.PI;
        }

        // Turns v by Euler angles in degrees, about z, then x, then y.
        private static Vector3 Turn(Vector3 v, Vector3 e)
        {
            float z = e.z * MathF.PI / 180, x = e.x * MathF.PI / 180, y = e.y * MathF.PI / 180;
            v = new Vector3(v.x * MathF.Cos(z) - v.y * MathF.Sin(z), v.x * MathF.Sin(z) + v.y * MathF.Cos(z), v.z);
            v = new Vector3(v.x, v.y * MathF.Cos(x) - v.z * MathF.Sin(x), v.y * MathF.Sin(x) + v.z * MathF.Cos(x));
            return new Vector3(v.x * MathF.Cos(y) + v.z * MathF.Sin(y), v.y, v.z * MathF.Cos(y) - v.x * MathF.Sin(y));
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Collider : Component
    {
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
        public Vector3 angularVelocity;
    }

    public class Camera : Component
    {
        public static Camera main
        {
            // The first active Camera found, regardless of tag; Unity looks for the camera tagged
            // MainCamera.
            get { return FindObjectOfType<Camera>(); }
        }

        // A fixed orthographic view around the camera: 100 pixels a unit, the depth kept in z.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return new Vector3(d.x * 100, d.y * 100, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(position.x / 100 + transform.position.x, position.y / 100 + transform.position.y, position.z);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Magnitude(Vector3 vector)
        {
            return MathF.Sqrt(vector.x * vector.x + vector.y * vector.y + vector.z * vector.z);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return Magnitude(a - b);
        }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            if (distance == 0 || (maxDistanceDelta >= 0 && distance <= maxDistanceDelta))
            {
                return target;
            }
            return current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Vector2
    {
        public float x, y;
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 seconds for every frame, while Unity's value changes from frame to frame.
        /// </summary>
        public static float deltaTime = 0.02f;
    }

    public enum Space { World, Self }

    public enum CursorLockMode { None, Locked, Confined }

    /// <summary>
    /// Only these keys exist, unlike Unity's full KeyCode enum.
    /// </summary>
    public enum KeyCode { A, D, R, Space, Return, LeftShift, LeftControl, Mouse1 }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Input
    {
        public static HashSet<KeyCode> held = new HashSet<KeyCode>();
        public static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        public static Vector2 mouseScrollDelta;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldBefore.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message, Object context = null)
        {
            Console.WriteLine(message);
        }
    }

    public static class Application
    {
        public static bool quit;

        public static void Quit()
        {
            // Only raises a flag for the host to check at the end of the frame.
            quit = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string requested;

        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
        public float maxValue;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
    }
}
