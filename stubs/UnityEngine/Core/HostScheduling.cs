// Stand-in host (not part of Unity's API, not the real engine): coroutines and Invoke/InvokeRepeating, run by the
// frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Host
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Name;
            public MethodInfo Method;
            public double Due;
            public float Rate;
            public bool Removed;
        }

        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();

        internal static void AddInvoke(MonoBehaviour target, string name, float time, float rate)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeEntry { Target = target, Name = name, Method = method, Due = Time.hostTime + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (ReferenceEquals(e.Target, target) && e.Name == name)
                {
                    e.Removed = true;
                }
            }
            invokes.RemoveAll(e => e.Removed);
        }

        internal static bool IsInvoking(MonoBehaviour target, string name)
        {
            foreach (InvokeEntry e in invokes)
            {
                if (!e.Removed && ReferenceEquals(e.Target, target) && e.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        // every due call; a repeating one catches up when a frame spans several of its periods
        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                for (int guard = 0; guard < 10000 && !e.Removed && e.Due <= Time.hostTime + TimeEpsilon; guard++)
                {
                    if (e.Target.hostDestroyed)
                    {
                        e.Removed = true;
                        break;
                    }
                    if (e.Rate < 0f)
                    {
                        e.Removed = true;
                    }
                    else
                    {
                        // Nothing here rejects a rate of 0; such an entry comes due again one
                        // frame later, each frame. Unity's InvokeRepeating throws an exception for
                        // a repeat rate that small.
                        e.Due = e.Rate > 0f ? e.Due + e.Rate : Time.hostTime + TimeEpsilon * 2;
                    }
                    Call(e.Target, e.Method);
                }
            }
            invokes.RemoveAll(e => e.Removed);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.hostGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Component owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.Owner, owner))
                {
                    co.Done = true;
                }
            }
            coroutines.RemoveAll(co => co.Done);
        }

        // the frame's coroutine pass (after Update) or its end-of-frame pass (after LateUpdate)
        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.Done)
                {
                    continue;
                }
                if (co.Owner.hostDestroyed)
                {
                    co.Done = true;
                    continue;
                }
                bool ready;
                if (endOfFrame || co.Wait == Coroutine.WaitKind.EndOfFrame)
                {
                    ready = endOfFrame && co.Wait == Coroutine.WaitKind.EndOfFrame;
                }
                else if (co.YieldFrame >= frame)
                {
                    ready = false;
                }
                else if (co.Wait == Coroutine.WaitKind.Seconds)
                {
                    ready = Time.hostTime + TimeEpsilon >= co.Until;
                }
                else if (co.Wait == Coroutine.WaitKind.RealSeconds)
                {
                    ready = Time.hostUnscaledTime + TimeEpsilon >= co.Until;
                }
                else
                {
                    ready = true;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(co => co.Done);
        }

        // runs the coroutine to its next yield; nested IEnumerators run inside it, a finished one returns to its caller at once
        private static void Advance(Coroutine co)
        {
            while (true)
            {
                if (co.Done)
                {
                    return;
                }
                if (co.Stack.Count == 0)
                {
                    co.Done = true;
                    return;
                }
                IEnumerator top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.HostLogException(e);
                    co.Done = true;
                    return;
                }
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                co.YieldFrame = frame;
                co.Wait = Coroutine.WaitKind.NextFrame;
                if (yielded is WaitForSeconds)
                {
                    co.Wait = Coroutine.WaitKind.Seconds;
                    co.Until = Time.hostTime + ((WaitForSeconds)yielded).Seconds;
                }
                else if (yielded is WaitForSecondsRealtime)
                {
                    co.Wait = Coroutine.WaitKind.RealSeconds;
                    co.Until = Time.hostUnscaledTime + ((WaitForSecondsRealtime)yielded).Seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.Wait = Coroutine.WaitKind.EndOfFrame;
                }
                else if (yielded is IEnumerator)
                {
                    co.Stack.Push((IEnumerator)yielded);
                    continue;
                }
                return;
            }
        }
    }
}
