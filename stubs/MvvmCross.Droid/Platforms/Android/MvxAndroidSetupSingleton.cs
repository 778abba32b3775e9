// Stand-in for MvvmCross's Android setup singleton (written from this app's calls): one setup per process,
// of the type registered with RegisterSetupType. The first InitializeAndMonitor runs the primary setup at
// once (IoC, log, messenger, navigation, top activity) and the secondary one (the app, the view presenter)
// as the next item of the main loop; monitors are then told InitializationComplete on the main loop. A
// monitor that arrives after setup has finished is told at once. Views that are not monitors call
// EnsureInitialized, which finishes setup on the spot.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using MvvmCross.Core;
using MvvmCross.Logging;
using MvvmCross.Platforms.Android.Core;

namespace MvvmCross.Platforms.Android
{
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Gate = new object();
        private static MvxAndroidSetupSingleton s_instance;

        private readonly List<IMvxSetupMonitor> _monitors = new List<IMvxSetupMonitor>();
        private State _state;

        private enum State
        {
            Uninitialized,
            Primary,
            Secondary,
            Initialized,
        }

        protected MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            Setup = setup;
        }

        /// <summary>
        /// The setup of the type the app registered, made once.
        /// </summary>
        public MvxAndroidSetup Setup { get; }

        /// <summary>
        /// True once the secondary setup has run.
        /// </summary>
        public bool IsInitialized => _state == State.Initialized;

        /// <summary>
        /// The singleton, once EnsureSingletonAvailable has made it.
        /// </summary>
        public static MvxAndroidSetupSingleton Current
        {
            get
            {
                lock (Gate)
                {
                    return s_instance;
                }
            }
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Gate)
            {
                if (s_instance != null)
                {
                    return s_instance;
                }

                var setupType = MvxSetupExtensions.RegisteredSetupType
                                ?? throw new InvalidOperationException("No setup type is registered: call RegisterSetupType<TSetup>() first.");
                var setup = (MvxAndroidSetup)Activator.CreateInstance(setupType);
                setup.PlatformInitialize(applicationContext);
                s_instance = new MvxAndroidSetupSingleton(setup);
                return s_instance;
            }
        }

        /// <summary>
        /// Starts setup if it has not started and tells <paramref name="setupMonitor"/> when it has finished.
        /// </summary>
        public virtual void InitializeAndMonitor(IMvxSetupMonitor setupMonitor)
        {
            bool initialized;
            lock (Gate)
            {
                initialized = _state == State.Initialized;
                if (!initialized)
                {
                    if (setupMonitor != null && !_monitors.Contains(setupMonitor))
                    {
                        _monitors.Add(setupMonitor);
                    }

                    if (_state != State.Uninitialized)
                    {
                        return;
                    }

                    RunPrimary();
                }
            }

            if (initialized)
            {
                Notify(setupMonitor);
                return;
            }

            MainLoop.Post(() =>
            {
                RunSecondary();
                IMvxSetupMonitor[] monitors;
                lock (Gate)
                {
                    monitors = _monitors.ToArray();
                    _monitors.Clear();
                }

                foreach (var monitor in monitors)
                {
                    Notify(monitor);
                }
            });
        }

        /// <summary>
        /// <paramref name="setupMonitor"/> is no longer told when setup finishes.
        /// </summary>
        public virtual void CancelMonitor(IMvxSetupMonitor setupMonitor)
        {
            lock (Gate)
            {
                _monitors.Remove(setupMonitor);
            }
        }

        /// <summary>
        /// Runs whatever part of setup has not run yet, now.
        /// </summary>
        public virtual void EnsureInitialized()
        {
            lock (Gate)
            {
                if (_state == State.Uninitialized)
                {
                    RunPrimary();
                }
            }

            RunSecondary();
        }

        private void RunPrimary()
        {
            _state = State.Primary;
            Setup.InitializePrimary();
        }

        private void RunSecondary()
        {
            lock (Gate)
            {
                if (_state != State.Primary)
                {
                    return;
                }

                _state = State.Secondary;
            }

            Setup.InitializeSecondary();
            lock (Gate)
            {
                _state = State.Initialized;
            }
        }

        private static void Notify(IMvxSetupMonitor monitor)
        {
            if (monitor == null)
            {
                return;
            }

            Task task;
            try
            {
                task = monitor.InitializationComplete();
            }
            catch (Exception exception)
            {
                task = Task.FromException(exception);
            }

            task?.ContinueWith(
                t => Mvx.IoCProvider.Resolve<IMvxLog>().Error(t.Exception.GetBaseException(), $"{monitor.GetType().Name}.InitializationComplete failed"),
                TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
