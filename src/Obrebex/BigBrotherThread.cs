/*
 * Runs a set of BigRoutine objects once per Tick and keeps the thread's own frame count and
 * elapsed time, which routines compare against for their waits. New routines are queued and merged
 * at the start of the next running Tick. Finished ones are removed only after iteration, so
 * starting or stopping routines from inside a routine does not alter the list being enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obrebex
{
    public class BigBrotherThread
    {
        public float timeScale;
        public float currentTime;
        public int currentFrame;
        public bool paused;

        public BigBrotherThread(BigBrotherThreadType type)
        {
            _type = type;
            _runningRoutines = new List<BigRoutine>();
            _routinesToStop = new List<BigRoutine>();
            _routinesToStart = new List<BigRoutine>();
            timeScale = 1f;
            currentTime = 0f;
            currentFrame = 0;
            paused = false;
        }

        public List<BigRoutine> RunningRoutines
        {
            get { return _runningRoutines; }
        }

        public BigBrotherThreadType Type
        {
            get { return _type; }
        }

        public void StartRoutine(BigRoutine routine)
        {
            _routinesToStart.Add(routine);
        }

        public void StopOwner(MonoBehaviour owner)
        {
            // Only flags the routines; they are removed during the next Tick.
            foreach (var routine in _runningRoutines.Concat(_routinesToStart))
            {
                if (routine.owner == owner)
                { routine.finished = true; }
            }
        }

        public void Tick()
        {
            // Any nonzero timeScale lets the tick run, and currentTime then advances by the
            // unscaled shared delta. While paused, neither counter advances.
            if (paused || timeScale == 0f) { return; }

            currentFrame++;
            currentTime += BigBrother.deltaTime;

            _runningRoutines.AddRange(_routinesToStart);
            _routinesToStart.Clear();

            foreach (var routine in _runningRoutines)
            {
                var owner = routine.owner;
                // Unity's overloaded null check also catches an owner that has been destroyed.
                if (owner == null)
                { routine.finished = true; }

                if (!routine.finished)
                {
                    // A routine whose owner is inactive or disabled stays in the list without
                    // stepping. An exception thrown by a step is logged, and the routine is kept.
                    if (owner.gameObject.activeInHierarchy && owner.enabled)
                    {
                        try
                        { routine.Tick(); }
                        catch (Exception e)
                        { Debug.LogException(e); }
                    }
                    continue;
                }
                _routinesToStop.Add(routine);
            }
            foreach (var routine in _routinesToStop)
            { _runningRoutines.Remove(routine); }
            _routinesToStop.Clear();
        }

        private List<BigRoutine> _runningRoutines;
        private List<BigRoutine> _routinesToStop;
        private List<BigRoutine> _routinesToStart;
        private BigBrotherThreadType _type;
    }
}
