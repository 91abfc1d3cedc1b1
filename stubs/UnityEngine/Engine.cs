// Stand-in for the Unity engine (see README.md): the frame loop, coroutines, time, input and plain
// physics (axis-aligned boxes, trigger and collision messages, raycasts; no forces).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: the host's side of the engine. The host builds the scene, then calls Step for
    /// each frame.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string sceneToLoad;
        static bool inFrame;
        static int frameCount;

        /// <summary>
        /// One frame: time advances, pending Starts run, physics messages are sent, Update,
        /// coroutines resume, OnGUI, audio ends where its source is off, then pending Destroys and a
        /// pending scene load are applied and key presses are cleared.
        /// </summary>
        public static void Step(float deltaTime)
        {
            inFrame = true;
            frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.now += Time.deltaTime;
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();

            foreach (MonoBehaviour behaviour in Behaviours())
                if (!behaviour.started && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            // Collision and trigger messages are worked out once per Step, on that frame's
            // positions, and Step sends no FixedUpdate or LateUpdate. Unity steps physics on its
            // fixed time step, zero or more times a frame, and calls both.
            Physics.Step();
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    Send(behaviour, "Update");
            foreach (Coroutine coroutine in coroutines.ToArray())
                if (coroutine.owner.destroyed || !coroutine.owner.gameObject.activeInHierarchy)
                    coroutine.done = true;
                else if (!coroutine.done && frameCount > coroutine.frame && Time.now - coroutine.since >= coroutine.wait)
                    Resume(coroutine);
            coroutines.RemoveAll(coroutine => coroutine.done);
            foreach (MonoBehaviour behaviour in Behaviours())
                if (behaviour.started && behaviour.isActiveAndEnabled)
                    Send(behaviour, "OnGUI");
            foreach (AudioSource source in Components<AudioSource>())
                if (!source.isActiveAndEnabled)
                    source.Stop();

            foreach (Object obj in doomed.ToArray())
                if (obj is GameObject gameObject)
                    Kill(gameObject);
                else if (obj is Component component)
                {
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            doomed.Clear();
            if (sceneToLoad != null)
                LoadScene(sceneToLoad, false);
            Input.down.Clear();
            inFrame = false;
        }

        /// <summary>
        /// One fresh world: every object destroyed, kept ones too; time, input, quality level and
        /// scene name back to their start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
                Kill(gameObject);
            coroutines.Clear();
            doomed.Clear();
            Physics.contacts.Clear();
            sceneToLoad = null;
            inFrame = false;
            Time.now = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.pressed.Clear();
            Input.down.Clear();
            QualitySettings.SetQualityLevel(0, false);
            SceneManagement.SceneManager.activeSceneName = "";
        }

        /// <summary>
        /// Input.GetKeyDown(key) is true during the next frame only.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        internal static IEnumerable<T> Components<T>() =>
            objects.ToArray().SelectMany(gameObject => gameObject.components.OfType<T>().ToArray());

        static IEnumerable<MonoBehaviour> Behaviours() => Components<MonoBehaviour>().ToArray();

        /// <summary>
        /// Calls a script's message method by name, public or private, as Unity does.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, object argument = null)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
                methods[(type, message)] = method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Resume(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in coroutines)
                if (coroutine.routine == routine)
                    coroutine.done = true;
        }

        static void Resume(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutine.done = true;
                return;
            }
            // Any yielded value other than WaitForSeconds resumes one frame later. In Unity, a
            // yielded Coroutine waits until that coroutine ends.
            coroutine.wait = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
            coroutine.since = Time.now;
            coroutine.frame = frameCount;
        }

        internal static void Destroy(Object obj)
        {
            if (obj)
                doomed.Add(obj);
        }

        static void Kill(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            foreach (Transform child in gameObject.transform.children.ToArray())
                Kill(child.gameObject);
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
                component.destroyed = true;
            gameObject.transform.parentTransform?.children.Remove(gameObject.transform);
            objects.Remove(gameObject);
        }

        /// <summary>
        /// Destroys every object not given to DontDestroyOnLoad; at the end of the frame when called
        /// inside one. No scene files exist, so the new scene holds the kept objects only.
        /// </summary>
        internal static void LoadScene(string sceneName, bool deferInFrame = true)
        {
            // Unity also defers a scene load, finishing it in the next frame. Here the load is
            // applied at the end of the calling frame, after OnGUI and pending Destroys.
            if (inFrame && deferInFrame)
            {
                sceneToLoad = sceneName;
                return;
            }
            sceneToLoad = null;
            foreach (GameObject gameObject in objects.ToArray())
                if (!Kept(gameObject))
                    Kill(gameObject);
            SceneManagement.SceneManager.activeSceneName = sceneName;
        }

        static bool Kept(GameObject gameObject) =>
            gameObject.kept || (gameObject.transform.parent != null && Kept(gameObject.transform.parent.gameObject));
    }

    public static class Time
    {
        internal static double now;

        public static float deltaTime { get; internal set; }

        public static float time => (float)now;

        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Space = 32,
        LeftShift = 304
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }

        public bool enabled { get; set; } = true;

        internal virtual void GetBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// Axis-aligned around the rotated center; no box rotation, no scale.
        /// </summary>
        internal override void GetBox(out Vector3 min, out Vector3 max)
        {
            Vector3 middle = transform.position + transform.rotation * center;
            min = middle - size / 2;
            max = middle + size / 2;
        }
    }

    public sealed class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Vector3 point { get; internal set; }

        public float distance { get; internal set; }
    }

    public sealed class Rigidbody : Component
    {
        public float drag { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Pairs in contact at the last step, and whether the contact was a trigger one.
        /// </summary>
        internal static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        static Collider[] Live() =>
            Engine.Components<Collider>().Where(collider => collider.enabled && collider.gameObject.activeInHierarchy).ToArray();

        internal static void Step()
        {
            Collider[] colliders = Live();
            var touching = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Here any two colliders on different objects can touch, with or without a
                    // Rigidbody. Unity sends these messages only when at least one side of the
                    // pair has a Rigidbody or CharacterController.
                    if (a.gameObject == b.gameObject || !Overlap(a, b))
                        continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    touching[(a, b)] = trigger;
                    bool had = contacts.TryGetValue((a, b), out bool wasTrigger);
                    if (had && wasTrigger == trigger)
                    {
                        if (trigger)
                            Tell(a, b, "OnTriggerStay");
                        continue;
                    }
                    if (had && wasTrigger)
                        Tell(a, b, "OnTriggerExit");
                    // Solid contacts get only OnCollisionEnter. Nothing here sends OnCollisionStay
                    // or OnCollisionExit, which Unity sends.
                    Tell(a, b, trigger ? "OnTriggerEnter" : "OnCollisionEnter");
                }
            foreach (KeyValuePair<(Collider, Collider), bool> contact in contacts.ToArray())
                if (contact.Value && !touching.ContainsKey(contact.Key) && contact.Key.Item1 && contact.Key.Item2)
                    Tell(contact.Key.Item1, contact.Key.Item2, "OnTriggerExit");
            contacts.Clear();
            foreach (KeyValuePair<(Collider, Collider), bool> contact in touching)
                contacts.Add(contact.Key, contact.Value);
        }

        /// <summary>
        /// Every script on both objects gets the message, with the other side's collider.
        /// </summary>
        static void Tell(Collider a, Collider b, string message)
        {
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                if (self.gameObject.activeInHierarchy)
                    foreach (MonoBehaviour behaviour in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Engine.Send(behaviour, message, message == "OnCollisionEnter" ? new Collision { collider = other } : other);
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.GetBox(out Vector3 minA, out Vector3 maxA);
            b.GetBox(out Vector3 minB, out Vector3 maxB);
            for (int axis = 0; axis < 3; axis++)
                if (minA[axis] >= maxB[axis] || minB[axis] >= maxA[axis])
                    return false;
            return true;
        }

        /// <summary>
        /// The nearest collider box that the ray enters within maxDistance, skipping boxes that
        /// hold the origin.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 unit = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Live())
            {
                collider.GetBox(out Vector3 min, out Vector3 max);
                float enter = 0, exit = maxDistance;
                bool inside = true;
                for (int axis = 0; axis < 3 && enter <= exit; axis++)
                {
                    inside &= origin[axis] > min[axis] && origin[axis] < max[axis];
                    if (MathF.Abs(unit[axis]) < 1e-9f)
                    {
                        if (origin[axis] < min[axis] || origin[axis] > max[axis])
                            enter = float.PositiveInfinity;
                        continue;
                    }
                    float near = (min[axis] - origin[axis]) / unit[axis], far = (max[axis] - origin[axis]) / unit[axis];
                    enter = MathF.Max(enter, MathF.Min(near, far));
                    exit = MathF.Min(exit, MathF.Max(near, far));
                }
                if (!inside && enter <= exit && enter < nearest)
                {
                    nearest = enter;
                    hitInfo = new RaycastHit { collider = collider, point = origin + unit * enter, distance = enter };
                }
            }
            return hitInfo.collider != null;
        }
    }
}
