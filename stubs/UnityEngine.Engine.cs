// Stand-in for the rest of the Unity engine that the game's scripts call (UnityEngine: Rigidbody,
// Collision, Terrain, Canvas, TrailRenderer, Input, Time, Application, AnimationCurve and the
// inspector's attributes). A host feeds the inputs: the held keys, the clock, and the physics step
// that applies what AddForce and AddTorque collect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyInterpolation
    {
        None,
        Interpolate,
    }

    public enum KeyCode
    {
        Space,
    }

    /// <summary>
    /// A body the host's physics step moves.
    /// </summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float maxAngularVelocity = 7;
        public bool isKinematic;
        public RigidbodyInterpolation interpolation;

        // What AddForce and AddTorque collected since the host's last physics step applied it.
        public Vector3 addedForce;
        public Vector3 addedTorque;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void AddForce(Vector3 force)
        {
            addedForce += force;
        }

        public void AddTorque(Vector3 torque)
        {
            addedTorque += torque;
        }
    }

    /// <summary>
    /// Marks an object that bodies collide with.
    /// </summary>
    public class Collider : Component
    {
    }

    /// <summary>
    /// What a body hit, as OnCollisionEnter receives it.
    /// </summary>
    public class Collision
    {
        public readonly Collider collider;

        public Collision(Collider collider)
        {
            this.collider = collider;
        }
    }

    /// <summary>
    /// Ground that is flat at its object's height.
    /// </summary>
    public class Terrain : Component
    {
        public static Terrain activeTerrain { get; private set; }

        private void OnEnable()
        {
            activeTerrain = this;
        }

        private void OnDisable()
        {
            if (activeTerrain == this)
            {
                activeTerrain = null;
            }
        }

        public float SampleHeight(Vector3 worldPosition)
        {
            return transform.position.y;
        }
    }

    /// <summary>
    /// Marks the root of a panel of UI elements.
    /// </summary>
    public class Canvas : Component
    {
    }

    /// <summary>
    /// The streak behind a moving object, drawn while enabled.
    /// </summary>
    public class TrailRenderer : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// The keyboard, as the keys a host holds down.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key)
        {
            return heldKeys.Contains(key);
        }
    }

    /// <summary>
    /// The clock, which the host advances each frame and physics tick.
    /// </summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    /// <summary>
    /// The running program.
    /// </summary>
    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            if (quitting != null)
            {
                quitting();
            }
        }
    }

    /// <summary>
    /// A curve from one key to another with flat tangents at both ends.
    /// </summary>
    public class AnimationCurve
    {
        private float timeStart, valueStart, timeEnd, valueEnd;

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            float s = Mathf.Clamp01((time - timeStart) / (timeEnd - timeStart));
            return valueStart + (valueEnd - valueStart) * s * s * (3 - 2 * s);
        }
    }

    /// <summary>
    /// What a coroutine yields to wait for the end of the frame.
    /// </summary>
    public class WaitForEndOfFrame
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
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
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// A line of text on a panel.
    /// </summary>
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// A scene, by name.
    /// </summary>
    public struct Scene
    {
        public string name { get; internal set; }
    }

    /// <summary>
    /// Loads scenes by name; a host builds each scene's objects when sceneLoaded is raised.
    /// </summary>
    public static class SceneManager
    {
        private static Scene activeScene;

        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            GameObject.DropScene();
            activeScene = new Scene { name = sceneName };
            if (sceneLoaded != null)
            {
                sceneLoaded(activeScene);
            }
        }
    }
}

namespace UnityEngine.Events
{
    /// <summary>
    /// An event the inspector wires calls to; the scenes here wire none, so Invoke has nothing to call.
    /// </summary>
    public class UnityEvent
    {
        public void Invoke()
        {
        }
    }
}
