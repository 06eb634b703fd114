// Plain stand-in of the Unity engine: the host's frame loop. This is the one entry that Unity itself
// doesn't have: the player calls Run; tests may call Frame (one frame) and Shutdown.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frame;
        internal static bool quitRequested;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        private static DateTime lastFrame = DateTime.UtcNow;

        /// <summary>
        /// Runs frames until Application.Quit.
        /// </summary>
        public static void Run()
        {
            while (Frame())
            {
            }
        }

        /// <summary>
        /// One frame: pending Starts, Updates, coroutines, end-of-frame coroutines, deferred destroys.
        /// Returns false once Application.Quit was called; the quit has then run.
        /// </summary>
        public static bool Frame()
        {
            frame++;
            DateTime now = DateTime.UtcNow;
            Time.deltaTime = (float)(now - lastFrame).TotalSeconds;
            lastFrame = now;
            foreach (MonoBehaviour mb in behaviours.ToList().Where(b => !b.started && b.isActiveAndEnabled && !b.destroyed))
            {
                mb.started = true;
                Send(mb, "Start");
            }
            foreach (MonoBehaviour mb in behaviours.ToList().Where(b => b.started && b.isActiveAndEnabled && !b.destroyed))
            {
                Send(mb, "Update");
            }
            StepCoroutines(false);
            StepCoroutines(true);
            DestroyPending();
            if (!quitRequested) return true;
            Shutdown();
            return false;
        }

        /// <summary>
        /// What the engine does on quit: OnApplicationQuit, then every object is destroyed. The loop is
        /// then as new, with an empty startup scene.
        /// </summary>
        public static void Shutdown()
        {
            foreach (MonoBehaviour mb in behaviours.ToList().Where(b => b.gameObject.activeInHierarchy))
            {
                Send(mb, "OnApplicationQuit");
            }
            pendingDestroy.AddRange(LiveObjects().Where(g => g.transform.parent == null));
            DestroyPending();
            coroutines.Clear();
            SceneRecord.Reset();
            quitRequested = false;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(g => g.sceneRecord.isLoaded);
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList().Where(c => c.Ready(endOfFrame)))
            {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                switch (o)
                {
                    case GameObject go:
                        DestroyTree(go);
                        go.transform.parent?.children.Remove(go.transform);
                        break;
                    case Component c:
                        DestroyComponent(c);
                        c.gameObject.components.Remove(c);
                        break;
                    default:
                        o.destroyed = true;
                        break;
                }
            }
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.SetEnabledState(false);
                if (mb.awoken) Send(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        /// <summary>
        /// Calls a message found by name on the runtime type (base-class privates too). An exception is
        /// logged and the frame goes on; a message that is a coroutine is started as one.
        /// </summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                                  BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            if (method == null) return;
            try
            {
                object result = method.Invoke(mb, null);
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
