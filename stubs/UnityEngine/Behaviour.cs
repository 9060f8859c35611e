// Stand-in for the Unity engine: Behaviour, MonoBehaviour, coroutines and yield instructions.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool on = true;

        /// <summary>OnEnable/OnDisable follow a change while the object is active.</summary>
        public bool enabled
        {
            get { return on; }
            set { if (on == value) return; on = value; Host.EnabledChanged(this); }
        }

        public bool isActiveAndEnabled { get { return on && owner.activeInHierarchy; } }

        /// <summary>What an engine behaviour does each frame (a NavMeshAgent moves).</summary>
        internal virtual void EngineUpdate() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        /// <summary>Finds the method by name on this behaviour, private ones too.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.Method(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            return Host.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
        }

        /// <summary>Stops only the coroutines started by that name.</summary>
        public void StopCoroutine(string methodName) { Host.StopCoroutines(this, c => c.method == methodName); }

        public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time); }
        public void CancelInvoke() { Host.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Host.CancelInvoke(this, methodName); }
        public bool IsInvoking(string methodName) { return Host.IsInvoking(this, methodName); }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;       // what the coroutine waits on; null: the next frame
        internal double until;      // for WaitForSeconds
        internal int frame;         // the frame it last ran in
        internal Coroutine child;
        internal bool done;
    }

    /// <summary>Counts scaled time, so Time.timeScale = 0 stalls it.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
    }
}
