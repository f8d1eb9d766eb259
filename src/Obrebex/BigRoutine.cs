/*
 * Steps an IEnumerator on behalf of a BigBrotherThread, treating its yielded values as waits
 * measured on that thread's counters. The constructor runs the first step immediately. Each later
 * Tick from the thread runs another step once any pending wait has expired.
 */
using System.Collections;
using UnityEngine;

namespace Obrebex
{
    public static class BigRoutineExtensionMethods
    {
        /// <summary>
        /// Handles null: a null routine counts as not running.
        /// </summary>
        public static bool IsRunning(this BigRoutine routine)
        {
            return (routine != null && !routine.finished);
        }
    }

    public class BigRoutine
    {
        public IEnumerator routine;
        public bool finished;
        public int waitForFrame;
        public float waitForTime;
        public BigRoutine waitForRoutine;
        public MonoBehaviour owner;
        public BigBrotherThread thread;
        private string debugString;

        public BigRoutine(IEnumerator newRoutine, MonoBehaviour newOwner, BigBrotherThread newThread)
        {
            // The profiler label is only built in the editor.
            if (Application.isEditor)
            { debugString = newRoutine.ToString(); }
            
            routine = newRoutine;
            owner = newOwner;
            finished = false;
            waitForFrame = 0;
            waitForTime = 0f;
            waitForRoutine = null;
            thread = newThread;

            if (Application.isEditor)
            { Profiler.BeginSample(debugString + " Starting", newOwner); }
            TickInternal();
            if (Application.isEditor)
            { Profiler.EndSample(); }
        }

        public void Tick()
        {
            if (Application.isEditor)
            { Profiler.BeginSample(debugString, owner); }
            TickInternal();
            if (Application.isEditor)
            { Profiler.EndSample(); }
        }

        private void TickInternal()
        {
            if (owner == null)
            {
                finished = true;
            }

            if (finished)
            { return; }
            
            // Wait targets are not reset after they pass; an expired target compares below the
            // counter and is simply left in place.
            if (waitForFrame > thread.currentFrame || waitForTime > thread.currentTime)
            { return; }

            if (waitForRoutine != null)
            {
                if (waitForRoutine.finished)
                { waitForRoutine = null; }
                else
                { return; }
            }

            if (routine.MoveNext())
            {
                var current = routine.Current;
                if (current != null)
                {
                    var returnedType = current.GetType();
                    // An int waits that many thread frames: yielding 2 at frame 10 sets 12, so the
                    // tick at frame 11 is skipped and the one at frame 12 resumes. A float waits
                    // seconds of thread time, and a BigRoutine waits until it finishes. Any other
                    // value, or null, resumes on the next tick.
                    if (returnedType == typeof(int))
                    { waitForFrame = (int)current + thread.currentFrame; }
                    else if (returnedType == typeof(float))
                    { waitForTime = (float)current + thread.currentTime; }
                    else if (returnedType == typeof(BigRoutine))
                    { waitForRoutine = (current as BigRoutine); }
                }
            }
            else
            {
                finished = true;
            }
        }
    }
}
