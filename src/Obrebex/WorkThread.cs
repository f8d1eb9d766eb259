using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Obrebex.Threading
{
    /// <summary>
    /// One background thread that runs the actions given to AddWork, one at a time, in the order
    /// they were added. An action that throws is logged and the thread goes on with the next.
    /// </summary>
    public class WorkThread
    {
        private readonly Queue<Action> _work = new Queue<Action>();
        private readonly object _lock = new object();
        private Thread _thread;
        private bool _stopping;
        private int _pending;

        /// <summary>
        /// Starts the worker as a background thread with the given name. A second call while it
        /// runs is logged and ignored.
        /// </summary>
        public void StartThread(string name)
        {
            lock (_lock)
            {
                if (_thread != null)
                {
                    Debug.LogWarning("WorkThread " + _thread.Name + " is already running.");
                    return;
                }

                _stopping = false;
                _thread = new Thread(Run);
                _thread.Name = name;
                // Background, so a thread that is never stopped does not keep the process alive.
                _thread.IsBackground = true;
                _thread.Start();
            }
        }

        public void AddWork(Action action)
        {
            if (action == null) { return; }

            lock (_lock)
            {
                _work.Enqueue(action);
                _pending++;
                Monitor.Pulse(_lock);
            }
        }

        /// <summary>
        /// Actions added and not yet finished, including the one running now.
        /// </summary>
        public int GetWorkPendingCount()
        {
            lock (_lock) { return _pending; }
        }

        /// <summary>
        /// Lets the running action finish, drops the actions still waiting, ends the thread and
        /// waits for it (join).
        /// </summary>
        public void StopThread()
        {
            Thread thread;
            lock (_lock)
            {
                thread = _thread;
                _thread = null;
                _stopping = true;
                _pending -= _work.Count;
                _work.Clear();
                Monitor.Pulse(_lock);
            }

            // Stopping from inside one of its own actions cannot join itself.
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
        }

        private void Run()
        {
            while (true)
            {
                Action action;
                lock (_lock)
                {
                    while (_work.Count == 0 && !_stopping)
                    {
                        Monitor.Wait(_lock);
                    }

                    if (_stopping) { return; }

                    action = _work.Dequeue();
                }

                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                finally
                {
                    lock (_lock) { _pending--; }
                }
            }
        }
    }
}
