// Plain stand-in of the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return go.transform; } }

        public override string name { get { return go.name; } set { go.name = value; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return go.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return go.GetComponentsInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                enabledField = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy) mb.SetEnabledState(value);
            }
        }

        public bool isActiveAndEnabled { get { return enabledField && gameObject.activeInHierarchy; } }
    }

    /// <summary>
    /// Messages (Awake, OnEnable, Start, Update, OnDisable, OnDestroy, OnApplicationQuit) are found by name
    /// on the runtime type and sent by the engine loop.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledState;

        /// <summary>
        /// On an object that is not active in the hierarchy, this stub returns a coroutine that is
        /// already done, without running the routine and without a message, unlike Unity, which
        /// logs an error and starts nothing.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            coroutine.Step();
            if (!coroutine.done) EngineLoop.coroutines.Add(coroutine);
            return coroutine;
        }

        internal void Activate()
        {
            if (!gameObject.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                EngineLoop.Send(this, "Awake");
            }
            if (enabled) SetEnabledState(true);
        }

        internal void SetEnabledState(bool value)
        {
            if (enabledState == value || destroyed) return;
            enabledState = value;
            EngineLoop.Send(this, value ? "OnEnable" : "OnDisable");
        }
    }
}
