// Stand-in for Unity's scene objects (UnityEngine.GameObject, Component, MonoBehaviour, Transform,
// RectTransform): the object tree, components found by type, the messages the engine sends by method
// name, and the lifecycle (Awake, OnEnable, Start, OnDisable) as objects are switched on and off.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver,
    }

    /// <summary>
    /// A named node of the loaded scene that holds components.
    /// </summary>
    public class GameObject
    {
        // The loaded scene's objects, in the order they were made.
        private static List<GameObject> sceneObjects = new List<GameObject>();

        private readonly List<Component> components = new List<Component>();
        private bool dropped;

        public string name;
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            activeSelf = true;
            sceneObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; }

        public bool activeInHierarchy
        {
            get { return !dropped && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return sceneObjects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        /// <summary>
        /// The components of type T on the loaded scene's active objects, in the order the objects were made.
        /// </summary>
        public static T[] FindObjectsOfType<T>()
        {
            return sceneObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                component.Enable();
            }
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            Switched(was);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // As in the engine, an inactive object receives no messages.
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component component in components.ToArray())
                {
                    received |= component.Receive(methodName, value);
                }
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }

        /// <summary>
        /// Runs the lifecycle when a change of this object or its parent switched it on or off.
        /// </summary>
        internal void Switched(bool was)
        {
            if (activeInHierarchy != was)
            {
                Broadcast(transform, !was);
            }
        }

        private static void Broadcast(Transform node, bool on)
        {
            // A child that is switched off itself stays off whatever its parent does.
            if (!node.gameObject.activeSelf)
            {
                return;
            }
            foreach (Component component in node.gameObject.components.ToArray())
            {
                if (on)
                {
                    component.Enable();
                }
                else
                {
                    component.Receive("OnDisable", null);
                }
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Broadcast(node.GetChild(i), on);
            }
        }

        /// <summary>
        /// Unloads the scene: its active objects are switched off and none of them is found again.
        /// </summary>
        internal static void DropScene()
        {
            List<GameObject> old = sceneObjects;
            sceneObjects = new List<GameObject>();
            foreach (GameObject o in old.Where(o => o.transform.parent == null && o.activeInHierarchy).ToArray())
            {
                Broadcast(o.transform, false);
            }
            foreach (GameObject o in old)
            {
                o.dropped = true;
            }
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component
    {
        private bool awoken;
        private bool started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string name { get { return gameObject.name; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// Calls the named method, public or not, with the value if it takes one; false when there is none.
        /// </summary>
        internal bool Receive(string methodName, object value)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
            {
                return false;
            }
            object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            return true;
        }

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Receive("Awake", null);
            }
            Receive("OnEnable", null);
            if (!started)
            {
                started = true;
                Receive("Start", null);
            }
        }
    }

    /// <summary>
    /// The base of the game's scripts.
    /// </summary>
    public class MonoBehaviour : Component
    {
        public static void print(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// Position, rotation and place in the object tree; children keep their sibling order.
    /// </summary>
    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 position
        {
            get
            {
                if (parentTransform == null)
                {
                    return localPosition;
                }
                return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.lossyScale, localPosition);
            }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parentTransform.lossyScale;
                Vector3 local = Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
                localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
            }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set
            {
                // Turns forward onto the value while keeping up on the world's upper side, as the
                // engine does; a zero vector has no direction and changes nothing.
                float length = value.magnitude;
                if (length < 1e-5f)
                {
                    return;
                }
                float pitch = Mathf.Asin(-value.y / length) * Mathf.Rad2Deg;
                float yaw = (float)Math.Atan2(value.x, value.z) * Mathf.Rad2Deg;
                rotation = Quaternion.Euler(pitch, yaw, 0);
            }
        }

        /// <summary>
        /// Moves this under the new parent, last among its children, keeping where it is in the world.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            position = worldPosition;
            rotation = worldRotation;
            gameObject.Switched(was);
        }

        public void SetSiblingIndex(int index)
        {
            // The scene's top-level order is not kept, so only a child can be moved.
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
            }
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public void Rotate(Vector3 eulers)
        {
            // About the object's own axes.
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }
    }

    /// <summary>
    /// The transform of a UI element; its anchors sit on its parent's origin, so the anchored position is
    /// the local one.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
