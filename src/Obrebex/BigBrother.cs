/*
 * Hosts one persistent MonoBehaviour that drives BigBrotherThread instances from Unity's Update,
 * FixedUpdate and LateUpdate callbacks and from a per-frame coroutine. Each callback first writes
 * the shared static delta time. It then ticks the built-in thread for that phase, and afterwards
 * every user thread whose Type matches. StartRoutine wraps an IEnumerator in a BigRoutine and
 * queues it on a thread, the coroutine thread by default. StopAllRoutines flags an owner's
 * routines in every thread, so they are dropped when their thread next ticks without being
 * skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obrebex
{
    /// <summary>
    /// Behaviour that currently houses the thread for when Unity's lifecycle functions are called
    /// </summary>
    public class BigBrother : MonoBehaviour
    {
        private static BigBrother _instance = null;

        public static BigBrother Instance
        {
            get
            {
                // The instance is created on first access, with Time.time appended to its name.
                // Awake runs during AddComponent, so the threads already exist before the getter
                // returns.
                if (_instance == null)
                { _instance = new GameObject("BigBrother" + Time.time).AddComponent<BigBrother>(); }
                return _instance;
            }
        }

        /// <summary>
        /// Holds the delta written by whichever callback ran last, so a thread reading it during
        /// its Tick sees the delta of the phase that is ticking it.
        /// </summary>
        public static float deltaTime
        {
            get { return _deltaTime; }
        }

        public BigBrotherThread UpdateThread
        {
            get { return _updateThread; }
        }

        public BigBrotherThread FixedUpdateThread
        {
            get { return _fixedUpdateThread; }
        }

        public BigBrotherThread LateUpdateThread
        {
            get { return _lateUpdateThread; }
        }

        public BigBrotherThread CoroutineThread
        {
            get { return _coroutineThread; }
        }

        public List<BigBrotherThread> UserThreads 
        {
            get { return _userThreads; }
        }

        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            DontDestroyOnLoad(this);

            _updateThread = new BigBrotherThread(BigBrotherThreadType.Update);
            _fixedUpdateThread = new BigBrotherThread(BigBrotherThreadType.FixedUpdate);
            _lateUpdateThread = new BigBrotherThread(BigBrotherThreadType.LateUpdate);
            _coroutineThread = new BigBrotherThread(BigBrotherThreadType.Coroutine);
            _userThreads = new List<BigBrotherThread>();
        }

        private void Start()
        {
            StartCoroutine("CoroutineUpdate");
        }

        private void Update()
        {
            _deltaTime = Time.deltaTime;
            _updateThread.Tick();
            foreach (var thread in
                _userThreads.Where(thread => (thread.Type == BigBrotherThreadType.Update)))
            { thread.Tick(); }
        }

        private void FixedUpdate()
        {
            _deltaTime = Time.deltaTime;
            _fixedUpdateThread.Tick();
            foreach (var thread in
                _userThreads.Where(thread => (thread.Type == BigBrotherThreadType.FixedUpdate)))
            { thread.Tick(); }
        }

        private void LateUpdate()
        {
            _deltaTime = Time.deltaTime;
            _lateUpdateThread.Tick();
            foreach (var thread in
                _userThreads.Where(thread => (thread.Type == BigBrotherThreadType.LateUpdate)))
            { thread.Tick(); }
        }

        private IEnumerator CoroutineUpdate()
        {
            while (true)
            {
                // Uses real time, so this delta ignores Time.timeScale. _lastCoroutineTime starts
                // at 0, so the first delta is the whole time since startup, e.g. 3.2 s if the
                // coroutine starts at 3.2 s.
                _deltaTime = Time.realtimeSinceStartup - _lastCoroutineTime;
                _lastCoroutineTime = Time.realtimeSinceStartup;
                _coroutineThread.Tick();
                foreach (var thread in
                    _userThreads.Where(thread => (thread.Type == BigBrotherThreadType.Coroutine)))
                { thread.Tick(); }
                // Yielding null resumes this loop once per rendered frame.
                yield return null;
            }
        }

        public BigRoutine StartRoutine(
            IEnumerator routineFunction,
            MonoBehaviour owner,
            BigBrotherThread thread = null)
        {
            // A null function creates no routine and returns null, which IsRunning treats as not
            // running.
            if (routineFunction == null) { return null; }

            if (thread == null) { thread = CoroutineThread; }
            // The BigRoutine constructor already runs the first step, before the routine is queued
            // here.
            var routine = new BigRoutine(routineFunction, owner, thread);
            thread.StartRoutine(routine);
            return routine;
        }

        public void StopAllRoutines(MonoBehaviour owner)
        {
            UpdateThread.StopOwner(owner);
            FixedUpdateThread.StopOwner(owner);
            LateUpdateThread.StopOwner(owner);
            CoroutineThread.StopOwner(owner);
            foreach (var thread in UserThreads)
            { thread.StopOwner(owner); }
        }

        private float _lastCoroutineTime;
        private static float _deltaTime;
        private BigBrotherThread _updateThread;
        private BigBrotherThread _fixedUpdateThread;
        private BigBrotherThread _lateUpdateThread;
        private BigBrotherThread _coroutineThread;
        private List<BigBrotherThread> _userThreads;
    }
}
