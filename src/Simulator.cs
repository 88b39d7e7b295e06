/*
 * Exposes simulation control to COM clients through Download, Start, Step, Pause and Stop, the
 * state and time properties, and four events that COM clients receive through ISimulatorEvents.
 * Each command reaches the simulation control through ThreadInvoke. Start, Step and Pause also use
 * WaitForEvent to wait up to one minute for the simulation event that confirms the command. The
 * constructor attaches handlers to the control's four notifications, and each handler forwards to
 * the matching event field, which custom add and remove accessors update without locks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;

using torneTec.Veos.Components.SimulationControl;
using torneTec.Veos.Components.SimulationControl.Internal;

using torneTec.Veos.Components.AutomationFacade;
using torneTec.Veos.Components.AutomationFacade.ShareElements;
using torneTec.Veos.Components.AutomationFacade.Exceptions;
using Application = torneTec.Veos.Components.AutomationFacade.Application.Application;
using torneTec.Veos.Components.AutomationFacade.Properties;


namespace torneTec.Veos.Components.AutomationFacade
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("e398a6f7-164e-4596-b8d1-915069d8539e")]
    [ComDefaultInterface(typeof(ISimulator))]
    [ComSourceInterfaces(typeof(ISimulatorEvents))]
    public class Simulator : AutomationBase, ISimulator
    {
        #region interface ISimulator member

        /// <summary>
        /// The add accessor updates the field without a lock. It reads the current delegate and
        /// builds a combined one, and CompareExchange stores that only if the field still holds
        /// what was read. If another thread changed the field in between, CompareExchange returns
        /// the newer value and the loop retries with it, so no concurrent subscription is lost.
        /// Example: threads A and B both read null; A stores its handler, B's exchange fails and
        /// returns A's delegate, and B then combines onto it.
        /// </summary>
        public event SimulationStartedDelegate OnSimulationStarted
        {
            add
            {
                SimulationStartedDelegate original;
                SimulationStartedDelegate expected;
                original = onSimulationStartedFired;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationStartedDelegate>(
                                                                    ref onSimulationStartedFired,
                                                                    (SimulationStartedDelegate)Delegate.Combine(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
            // Removal uses the same retry loop with Delegate.Remove; removing a handler that is
            // not subscribed leaves the list unchanged.
            remove
            {
                SimulationStartedDelegate original;
                SimulationStartedDelegate expected;
                original = onSimulationStartedFired;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationStartedDelegate>(
                                                                    ref onSimulationStartedFired,
                                                                    (SimulationStartedDelegate)Delegate.Remove(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
        }

        /// <summary>
        /// The other three events repeat this pattern, each on its own backing field.
        /// </summary>
        public event SimulationCompletedDelegate OnSimulationCompleted
        {
            add
            {
                SimulationCompletedDelegate original;
                SimulationCompletedDelegate expected;
                original = onSimulationCompletedFired;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationCompletedDelegate>(
                                                                    ref onSimulationCompletedFired,
                                                                    (SimulationCompletedDelegate)Delegate.Combine(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
            remove
            {
                SimulationCompletedDelegate original;
                SimulationCompletedDelegate expected;
                original = onSimulationCompletedFired;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationCompletedDelegate>(
                                                                    ref onSimulationCompletedFired,
                                                                    (SimulationCompletedDelegate)Delegate.Remove(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
        }

        public event SimulationPausedDelegate OnSimulationPaused
        {
            add
            {
                SimulationPausedDelegate original;
                SimulationPausedDelegate expected;
                original = onSimulationPaused;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationPausedDelegate>(
                                                                    ref onSimulationPaused,
                                                                    (SimulationPausedDelegate)Delegate.Combine(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
            remove
            {
                SimulationPausedDelegate original;
                SimulationPausedDelegate expected;
                original = onSimulationPaused;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationPausedDelegate>(
                                                                    ref onSimulationPaused,
                                                                    (SimulationPausedDelegate)Delegate.Remove(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
        }

        public event SimulationResumedDelegate OnSimulationResumed
        {
            add
            {
                SimulationResumedDelegate original;
                SimulationResumedDelegate expected;
                original = onSimulationResumed;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationResumedDelegate>(
                                                                    ref onSimulationResumed,
                                                                    (SimulationResumedDelegate)Delegate.Combine(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
            remove
            {
                SimulationResumedDelegate original;
                SimulationResumedDelegate expected;
                original = onSimulationResumed;
                do
                {
                    expected = original;
                    original = System.Threading.Interlocked.CompareExchange<SimulationResumedDelegate>(
                                                                    ref onSimulationResumed,
                                                                    (SimulationResumedDelegate)Delegate.Remove(expected, value),
                                                                    expected);
                }
                while (original != expected);
            }
        }

        /// <summary>
        /// ThreadInvoke returns an object, which is cast back to the state string.
        /// </summary>
        public string SimulatorState
        {
            get
            {
                object simulatorState = ThreadInvoke(delegate(object[] args)
                {
                    return (AutomationFacadePart.ApplicationInternal.SimulationControl.SimulatorState);
                }, null);
                return (string)simulatorState;
            }
        }

        /// <summary>
        /// Unlike SimulatorState, this reads the value directly on the calling thread, without
        /// ThreadInvoke.
        /// </summary>
        public double CurrentSimulationTime
        {
            get
            {
                return AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationTime;
            }
        }

        /// <summary>
        /// Returns the control's result at once, without waiting for any simulation event.
        /// </summary>
        public bool Download()
        {
            object ret = ThreadInvoke(delegate(object[] args)
            {
                return (AutomationFacadePart.ApplicationInternal.SimulationControl.Download());
            }, null);
            return (bool)ret;
        }

        /// <summary>
        /// Start reads the state first and calls the simulation control only when the state is
        /// neither disconnected nor invalid; otherwise it returns false without acting. The start
        /// call is wrapped in a Func so that WaitForEvent can subscribe before the call runs and
        /// then wait up to one minute for the confirming event.
        /// </summary>
        public bool Start()
        {
            bool res = false;

            //there must be a download for Connected state
            string simulatorState = (string)ThreadInvoke(delegate(object[] args)
            {
                return (AutomationFacadePart.ApplicationInternal.SimulationControl.SimulatorState);
            }, null);

            // ToLower makes the comparison case-insensitive, so "Disconnected" or "INVALID" both
            // skip the start.
            if (simulatorState.ToLower() != "disconnected" && simulatorState.ToLower() != "invalid")
            {
                //Using GUI thread to call simulator start, otherwise GUI will sometimes have unexpected exceptions(e.g It lost control of having no access to database for writing.)
                Func<bool> start = delegate
                {
                    return (bool)ThreadInvoke(delegate(object[] args)
                    {
                        return (AutomationFacadePart.ApplicationInternal.SimulationControl.Start());
                    }, null);
                };

                // A state of "ready" waits for SimulationStarted. Every other state that passed
                // the check above, for example "paused", waits for SimulationResumedFromPause
                // instead.
                if (simulatorState.ToLower() == "ready")
                {
                    res = WaitForEvent(start, TimeSpan.FromMinutes(1), SimulationProgress.SimulationStarted);
                }
                else
                {
                    res = WaitForEvent(start, TimeSpan.FromMinutes(1), SimulationProgress.SimulationResumedFromPause);
                }
            }
            return res;
        }

        /// <summary>
        /// Subscribes one handler to every listed event, then makes the call, which may raise them
        /// before it returns, and returns true when the call succeeds and the first of the events
        /// fires before the timeout; false when the call fails or on timeout.
        /// </summary>
        private static bool WaitForEvent(Func<bool> call, TimeSpan timeout, params SimulationProgress[] events)
        {
            EventWaitHandle eventFired;

            // With manual reset, the handle stays signalled once set, so an event raised during
            // the call, before WaitOne runs, still lets WaitOne return at once.
            eventFired = new EventWaitHandle(false, EventResetMode.ManualReset);

            // One handler serves every listed event, so whichever fires first releases the wait.
            torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler handler = new torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler(delegate
            {
                eventFired.Set();
            });

            try
            {
                // Subscribing before the call is what lets events raised during the call count; a
                // value outside the four cases subscribes nothing.
                foreach (SimulationProgress progress in events)
                {
                    switch (progress)
                    {
                        case SimulationProgress.SimulationStarted:
                            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationStarted += handler;
                            break;

                        case SimulationProgress.SimulationCompleted:
                            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationCompleted += handler;
                            break;

                        case SimulationProgress.SimulationPaused:
                            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationPaused += handler;
                            break;

                        case SimulationProgress.SimulationResumedFromPause:
                            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationResumedFromPause += handler;
                            break;
                    }
                }
                // Because of short-circuit evaluation, a call returning false skips the wait and
                // yields false immediately. Otherwise the method blocks for up to the timeout.
                return (call() && eventFired.WaitOne(timeout, true));
            }
            finally
            {
                // Unsubscribes from all four events, listed or not, and also runs when the call
                // throws.
                AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationStarted -= handler;
                AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationResumedFromPause -= handler;
                AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationPaused -= handler;
                AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationCompleted -= handler;
            }
        }

        /// <summary>
        /// If neither event arrives within one minute, Step returns false even though the step call
        /// itself has returned.
        /// </summary>
        public bool Step()
        {
            // ThreadInvoke -> the step operation will stop at the GUI Thread somewhere. So, if no environment, this will be unlimited waiting.
            // Some env, like proxy, could be a VEOS.exe based env. 
            // A step ends either in completion or in a pause, so either event confirms it.
            return WaitForEvent(delegate
            {
                return (bool)ThreadInvoke(delegate(object[] args)
                {
                    return (AutomationFacadePart.ApplicationInternal.SimulationControl.Step());
                }, null);
            }, TimeSpan.FromMinutes(1), SimulationProgress.SimulationCompleted, SimulationProgress.SimulationPaused);
        }

        /// <summary>
        /// Like Download, Stop returns the control's result without waiting for an event.
        /// </summary>
        public bool Stop()
        {
            object ret = ThreadInvoke(delegate(object[] args)
            {
                return (AutomationFacadePart.ApplicationInternal.SimulationControl.Stop());
            }, null);
            return (bool)ret;
        }

        /// <summary>
        /// A completion counts as success just as a pause does, so a simulation that finishes
        /// instead of pausing still returns true.
        /// </summary>
        public bool Pause()
        {
            return WaitForEvent(delegate
            {
                return (bool)ThreadInvoke(delegate(object[] args)
                {
                    return (AutomationFacadePart.ApplicationInternal.SimulationControl.Pause());
                }, null);
            }, TimeSpan.FromMinutes(1), SimulationProgress.SimulationCompleted, SimulationProgress.SimulationPaused);
        }

        #endregion interface ISimulator member

        /// <summary>
        /// The four subscriptions stay in place for the object's lifetime; they bridge the
        /// control's notifications to the COM-visible events.
        /// </summary>
        internal Simulator(IApplication application)
            : base(application)
        {
            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationStarted
                       += new torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler(OnSimControlSimulationStarted);

            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationPaused
                               += new torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler(OnSimControlSimulationPaused);

            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationCompleted
                                += new torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler(OnSimControlSimulationCompleted);

            AutomationFacadePart.ApplicationInternal.SimulationControl.SimulationResumedFromPause
                                   += new torneTec.Veos.Components.SimulationControl.SimulationNotificationHandler(OnSimControlSimulationResumeFromPause);

        }

        #region Event Handler

        /// <summary>
        /// An exception thrown by a subscriber, including a COM client, is swallowed here, so it
        /// does not reach the code that raised the simulation notification.
        /// </summary>
        private void OnSimControlSimulationResumeFromPause()
        {
            try
            {
                if (onSimulationResumed != null)
                    onSimulationResumed();
            }
            catch { }

        }

        /// <summary>
        /// Subscribers receive the current simulator state and an empty string.
        /// </summary>
        private void OnSimControlSimulationCompleted()
        {
            try
            {
                if (onSimulationCompletedFired != null)
                    onSimulationCompletedFired(AutomationFacadePart.ApplicationInternal.SimulationControl.SimulatorState, string.Empty);
            }
            catch { }
        }

        private void OnSimControlSimulationPaused()
        {
            try
            {
                if (onSimulationPaused != null)
                    onSimulationPaused();
            }
            catch { }
        }

        private void OnSimControlSimulationStarted()
        {
            try
            {
                if (onSimulationStartedFired != null)
                    onSimulationStartedFired();
            }
            catch { }
        }
        #endregion Event Handler

        #region private fields

        /// <summary>
        /// Backing fields of the four events; each is null while nobody is subscribed.
        /// </summary>
        SimulationStartedDelegate onSimulationStartedFired;
        SimulationCompletedDelegate onSimulationCompletedFired;
        SimulationPausedDelegate onSimulationPaused;
        SimulationResumedDelegate onSimulationResumed;

        #endregion private fields

    }
}
