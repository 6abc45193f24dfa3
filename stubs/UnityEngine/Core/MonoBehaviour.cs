// Stand-in for the Unity engine's MonoBehaviour (coroutines, Invoke by method name, print) and the
// yield instructions. Coroutines are stepped by Life in the frame's phases: `null`, WaitForSeconds,
// WaitForSecondsRealtime (both on the frame clock), WaitUntil, WWW/AsyncOperation/Coroutine (until
// done) and nested IEnumerators resume after Update; WaitForFixedUpdate after FixedUpdate;
// WaitForEndOfFrame after LateUpdate.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;

        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine) => Life.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = Life.CallByName(this, methodName, value == null ? null : new[] { value });
            return r is IEnumerator e ? Life.StartCoroutine(this, e, methodName) : null;
        }
        public void StopCoroutine(IEnumerator routine) => Life.StopCoroutines(this, c => c.root == routine);
        public void StopCoroutine(Coroutine routine) => Life.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(string methodName) => Life.StopCoroutines(this, c => c.methodName == methodName);
        public void StopAllCoroutines() => Life.StopCoroutines(this, c => true);

        public void Invoke(string methodName, float time) => Life.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Life.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Life.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Life.CancelInvoke(this, methodName);
        public bool IsInvoking() => Life.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Life.IsInvoking(this, methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal float resumeAt;
        internal long yieldFrame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class CustomYieldInstruction : IEnumerator
    {
        public virtual bool keepWaiting => false;
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float time) { until = Time.unscaledTime + time; }
        public override bool keepWaiting => Time.unscaledTime < until;
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A scene load: done at the end of the frame it was asked in.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress is only ever 0 or 1 here, whereas Unity reports values in between while a load
        /// runs.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
}
