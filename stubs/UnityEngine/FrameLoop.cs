// Stand-in only (not a Unity type): the frame loop that drives the engine stand-in for the player and the tests.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class FrameLoop
    {
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_LastFrame; // real time of the last frame (or of the start / Reset)
        static bool s_InStep;

        /// <summary>Raised once a frame after LateUpdate (tween engines and similar stand-ins hook in here).</summary>
        public static event Action Ticked;

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The last exception thrown by a message, coroutine, posted action or Ticked handler (they are logged and the frame goes on, as in Unity).</summary>
        public static Exception LastException { get; private set; }

        internal static double RealTime { get { return s_Clock.Elapsed.TotalSeconds; } }

        /// <summary>Thread-safe: runs a on the main thread at the start of the next frame.</summary>
        public static void Post(Action a) { if (a != null) s_Posted.Enqueue(a); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            if (s_InStep) throw new InvalidOperationException("FrameLoop.Step called from inside a frame");
            s_InStep = true;
            try
            {
                double now = RealTime;
                float dt = (float)(now - s_LastFrame);
                s_LastFrame = now;
                Time.Advance(dt);
                Input.BeginFrame();

                int n = s_Posted.Count;
                for (int i = 0; i < n && s_Posted.TryDequeue(out var a); i++) Guard(a);

                RunStarts();
                ForEachRunning("FixedUpdate");
                ForEachRunning("Update");
                ResumeCoroutines();
                ForEachRunning("LateUpdate");
                ForEachRunning("OnGUI");
                var ticked = Ticked;
                if (ticked != null)
                    foreach (Action h in ticked.GetInvocationList()) Guard(h);
                Lifecycle.FlushDestroy();
                Input.EndFrame();
            }
            finally { s_InStep = false; }
        }

        /// <summary>Steps frames (sleeping about 1 ms between them) until done() or the real-time timeout; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float timeoutSeconds)
        {
            double end = RealTime + timeoutSeconds;
            while (!done())
            {
                if (RealTime >= end) return done();
                Step();
                Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>For the player: runs frames at about 60 a second until Application.Quit or the time is up, then
        /// shuts down as the engine does (OnApplicationQuit if not sent yet, then every object is destroyed).</summary>
        public static void Run(float seconds)
        {
            double end = RealTime + seconds;
            while (!QuitRequested && RealTime < end)
            {
                double start = RealTime;
                Step();
                int rest = (int)((1.0 / 60 - (RealTime - start)) * 1000);
                if (rest > 0) Thread.Sleep(rest);
            }
            if (!QuitRequested) Application.Quit();
            Lifecycle.DestroyAll();
        }

        /// <summary>For tests: destroys every object and clears posted actions, Ticked subscribers, PlayerPrefs in memory,
        /// the quit flag, Time, Input, Screen and the Application settings.</summary>
        public static void Reset()
        {
            Lifecycle.DestroyAll();
            while (s_Posted.TryDequeue(out _)) { }
            lock (s_Coroutines) s_Coroutines.Clear();
            Ticked = null;
            QuitRequested = false;
            LastException = null;
            s_LastFrame = RealTime;
            s_InStep = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
        }

        internal static void Report(Exception e)
        {
            LastException = e;
            Debug.LogException(e);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }

        // Behaviours whose Start is due: enabled and active, not started yet. Ones added during a Start get theirs too.
        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                {
                    if (mb.m_Started || !mb.m_IsEnabledNow || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    any = true;
                    if (mb.Send("Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
                if (!any) break;
            }
        }

        static void ForEachRunning(string message)
        {
            foreach (var mb in Lifecycle.s_Behaviours.ToArray())
                if (mb.m_Started && mb.m_IsEnabledNow && !mb.m_Destroyed) mb.Send(message);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            owner.m_Coroutines.Add(co);
            lock (s_Coroutines) s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (var co in owner.m_Coroutines.ToArray()) End(co, false);
        }

        static void End(Coroutine co, bool resumeParent)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Owner.m_Coroutines.Remove(co);
            lock (s_Coroutines) s_Coroutines.Remove(co);
            var parent = co.m_Parent;
            co.m_Parent = null;
            // A coroutine waiting for a finished one goes on at once, as in Unity.
            if (resumeParent && parent != null && !parent.m_Done && parent.m_Wait == co) Advance(parent);
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (co.m_Done) return; // stopped from inside
            if (!more) { End(co, true); return; }

            object w = co.m_Routine.Current;
            co.m_YieldFrame = Time.frameCount;
            if (w is WaitForSeconds ws) co.m_ResumeTime = Time.time + ws.m_Seconds;
            else if (w is IEnumerator ie)
            {
                var child = StartCoroutine(co.m_Owner, ie);
                w = child;
            }
            co.m_Wait = w;
            if (w is Coroutine c && c.m_Done == false && c != co) c.m_Parent = co;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.m_Wait;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (w is WaitForSeconds) return Time.time >= co.m_ResumeTime && Time.frameCount > co.m_YieldFrame;
            return Time.frameCount > co.m_YieldFrame; // null or anything else: the next frame
        }

        static void ResumeCoroutines()
        {
            Coroutine[] all;
            lock (s_Coroutines) all = s_Coroutines.ToArray();
            foreach (var co in all)
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { End(co, false); continue; }
                bool ready;
                try { ready = Ready(co); } catch (Exception e) { Report(e); ready = true; }
                if (ready) Advance(co);
            }
        }
    }
}
