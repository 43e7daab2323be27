// Stand-in for the Unity engine: the player loop that the host drives one frame at a time, in Unity's order,
// with scene loading, messages and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>What the host registers for each build index: it makes that scene's objects.</summary>
        public static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        /// <summary>The running scene's objects.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>What the host does when the frame is drawn: after the coroutines that wait on null or seconds,
        /// before those that wait for the end of the frame.</summary>
        public static Action render;
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static int? sceneToLoad;
        static int frameCount;

        /// <summary>The scene's objects go, the builder makes the new ones and they are woken.</summary>
        public static void LoadScene(int index)
        {
            objects.Clear();
            routines.Clear();
            destroying.Clear();
            touching.Clear();
            EventSystem.current.SetSelectedGameObject(null);
            sceneBuilders[index]();
            Wake();
        }

        /// <summary>One frame of 1/60 s: physics, Awake, Start, Update, coroutines, drawing, end of frame,
        /// destroys, then a scene load.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Time.timeScale / 60f;
            Time.time += Time.deltaTime;
            Physics();
            Wake();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            Behaviours().ForEach(behaviour => Send(behaviour, "Update"));
            Resume(r => r.wait == null ? r.frame < frameCount : r.wait is WaitForSeconds && Time.time >= r.until);
            render?.Invoke();
            Resume(r => r.wait is WaitForEndOfFrame);
            foreach (GameObject o in destroying)
            {
                Remove(o);
            }
            destroying.Clear();
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                LoadScene(index);
            }
        }

        internal static void Wake()
        {
            foreach (MonoBehaviour behaviour in ActiveBehaviours().Where(b => !b.awoken).ToList())
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
        }

        static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> ActiveBehaviours() => Active().SelectMany(o => o.components).OfType<MonoBehaviour>();

        static List<MonoBehaviour> Behaviours() => ActiveBehaviours().Where(b => b.enabled).ToList();

        /// <summary>A message reaches the enabled behaviours of an active object, private methods included.</summary>
        static void Send(MonoBehaviour behaviour, string message, params object[] args)
        {
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, message, args);
            }
        }

        static void SendToObject(GameObject target, string message, object arg)
        {
            target.components.OfType<MonoBehaviour>().ToList().ForEach(behaviour => Send(behaviour, message, arg));
        }

        static void Call(MonoBehaviour behaviour, string message, params object[] args)
        {
            MethodInfo method = behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>Bodies move by velocity; overlapping circles where one is a trigger get OnTriggerStay2D each
        /// frame and OnTriggerExit2D when they part; two solid ones, one with a body, get OnCollisionEnter2D once.</summary>
        static void Physics()
        {
            List<GameObject> active = Active();
            foreach (Rigidbody2D body in active.Select(o => o.GetComponent<Rigidbody2D>()).Where(b => b != null))
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
            }
            List<Collider2D> colliders = active.SelectMany(o => o.components).OfType<Collider2D>().ToList();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 apart = a.transform.position - b.transform.position;
                    bool overlap = apart.magnitude < a.radius + b.radius;
                    bool wasTouching = overlap ? !touching.Add((a, b)) : touching.Remove((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        string message = overlap ? "OnTriggerStay2D" : wasTouching ? "OnTriggerExit2D" : null;
                        if (message != null)
                        {
                            SendToObject(a.gameObject, message, b);
                            SendToObject(b.gameObject, message, a);
                        }
                    }
                    else if (overlap && !wasTouching && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null))
                    {
                        SendToObject(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.transform, apart.normalized));
                        SendToObject(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.transform, (apart * -1f).normalized));
                    }
                }
            }
        }

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public object wait;
            public float until;
            public int frame;
            public bool stopped;
        }

        /// <summary>Runs the coroutine at once up to its first yield, as Unity does.</summary>
        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routine.stopped = true;
                return;
            }
            routine.wait = routine.body.Current;
            routine.frame = frameCount;
            if (routine.wait is WaitForSeconds seconds)
            {
                routine.until = Time.time + seconds.seconds;
            }
        }

        static void Resume(Func<Routine, bool> due)
        {
            foreach (Routine routine in routines.Where(r => !r.stopped && due(r)).ToList())
            {
                if (!routine.stopped)
                {
                    Step(routine);
                }
            }
            routines.RemoveAll(r => r.stopped);
        }

        static void Remove(GameObject o)
        {
            o.transform.children.ToList().ForEach(child => Remove(child.gameObject));
            objects.Remove(o);
            o.transform.parent = null;
            routines.ForEach(routine => routine.stopped |= routine.owner.gameObject == o);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }
}
