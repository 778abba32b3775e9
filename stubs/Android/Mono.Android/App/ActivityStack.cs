// Part of the Android stand-in (not an Android type): the task's activity stack. StartActivity queues a
// launch on the main loop; the launch creates the activity (its public parameterless constructor) and drives
// it through OnCreate, OnStart, OnResume while the one below pauses and stops, honouring NoHistory, SingleTop
// and ClearTop. Finish pops it and resumes the one below. Intents no activity of the app takes (share
// choosers, viewers of other apps) are kept in ExternalIntents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public static class ActivityStack
    {
        private static readonly List<Activity> Stack = new List<Activity>();
        private static readonly List<Intent> External = new List<Intent>();

        /// <summary>The activities of the task, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities => Stack.ToList();

        public static Activity Top => Stack.LastOrDefault();

        /// <summary>Intents started that no activity of the app handles (they would open other apps).</summary>
        public static IReadOnlyList<Intent> ExternalIntents => External.ToList();

        internal static bool IsRoot(Activity activity) => Stack.Count > 0 && Stack[0] == activity;

        /// <summary>Starts an activity as the launcher does: the intent given as it is.</summary>
        public static void Launch(Intent intent)
        {
            Application.Context.StartActivity(intent);
        }

        /// <summary>The back key on the top activity: key down, then key up.</summary>
        public static void PressBack() => PressKey(Keycode.Back);

        public static void PressKey(Keycode keyCode)
        {
            var top = Top ?? throw new InvalidOperationException("No activity is running.");
            var down = new KeyEvent(KeyEventActions.Down, keyCode);
            if (top.OnKeyDown(keyCode, down))
            {
                top.OnKeyUp(keyCode, new KeyEvent(KeyEventActions.Up, keyCode) { IsTracking = down.IsTracking });
            }
        }

        internal static string JavaName(Type type)
        {
            var register = type.GetCustomAttribute<Runtime.RegisterAttribute>(false);
            if (register != null)
            {
                return register.Name.Replace('/', '.');
            }

            var activity = type.GetCustomAttribute<ActivityAttribute>(false);
            if (!string.IsNullOrEmpty(activity?.Name))
            {
                return activity.Name;
            }

            return (type.Namespace?.ToLowerInvariant() + "." + type.Name).TrimStart('.');
        }

        internal static void Start(Intent intent, Context from)
        {
            var type = Resolve(intent);
            if (type == null)
            {
                External.Add(intent);
                return;
            }

            var launched = new Intent(intent);
            if (launched.Component == null)
            {
                launched.Component = new ComponentName(from, type);
            }

            MainLoop.Post(() => LaunchNow(type, launched));
        }

        /// <summary>The activity type an intent names, or that declares an [IntentFilter] for its action and categories.</summary>
        private static Type Resolve(Intent intent)
        {
            if (intent.Component?.Type != null)
            {
                return intent.Component.Type;
            }

            var activities = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == typeof(Activity).Assembly.GetName().Name))
                .SelectMany(SafeTypes)
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);

            if (intent.Component != null)
            {
                return activities.FirstOrDefault(t => JavaName(t) == intent.Component.ClassName || t.FullName == intent.Component.ClassName);
            }

            if (intent.Action == null)
            {
                return null;
            }

            return activities.FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>(false).Any(f =>
                f.Actions.Contains(intent.Action)
                && intent.Categories.Where(c => c != Intent.CategoryDefault).All(c => f.Categories?.Contains(c) ?? false)
                && (f.Categories?.Contains(Intent.CategoryDefault) ?? false))
                || (intent.Action == Intent.ActionMain && intent.HasCategory(Intent.CategoryLauncher) && (t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher ?? false)));
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static void LaunchNow(Type type, Intent intent)
        {
            var attribute = type.GetCustomAttribute<ActivityAttribute>(false);
            var singleTop = intent.Flags.HasFlag(ActivityFlags.SingleTop) || attribute?.LaunchMode == LaunchMode.SingleTop;

            if (intent.Flags.HasFlag(ActivityFlags.NewTask) && intent.Flags.HasFlag(ActivityFlags.ClearTask))
            {
                foreach (var activity in Stack.ToList())
                {
                    Remove(activity, resumeBelow: false);
                }
            }
            else if (intent.Flags.HasFlag(ActivityFlags.ClearTop))
            {
                var existing = Stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                if (existing != null)
                {
                    foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList())
                    {
                        Remove(above, resumeBelow: false);
                    }

                    if (singleTop)
                    {
                        DeliverNewIntent(existing, intent);
                        return;
                    }

                    Remove(existing, resumeBelow: false);
                }
            }

            var top = Top;
            if (singleTop && top != null && top.GetType() == type && !top.IsFinishing)
            {
                DeliverNewIntent(top, intent);
                return;
            }

            if (top != null && top.State == Activity.LifeState.Resumed)
            {
                top.PerformPause();
            }

            var created = (Activity)Activator.CreateInstance(type);
            created.AttachTo(intent);
            Stack.Add(created);
            created.PerformCreate(null);
            if (created.IsFinishing)
            {
                // Finished during OnCreate: it is destroyed without starting, and the one below comes back.
                Stack.Remove(created);
                created.PerformDestroy();
                if (top != null && Stack.Contains(top))
                {
                    Bring(top);
                }

                return;
            }

            created.PerformStart();
            created.PerformResume();

            // Under a dialog (a floating theme) the activities below stay visible: paused, not stopped. Otherwise
            // they stop, and those with NoHistory finish.
            if (Content.Res.ResourceStore.IsFloatingTheme(attribute?.Theme))
            {
                return;
            }

            foreach (var below in Stack.Where(a => a != created && a.State == Activity.LifeState.Paused).Reverse().ToList())
            {
                below.PerformSaveInstanceState();
                below.PerformStop();
                if (AttributeOf(below)?.NoHistory ?? false)
                {
                    below.Finish();
                }
            }
        }

        private static ActivityAttribute AttributeOf(Activity activity) => activity.GetType().GetCustomAttribute<ActivityAttribute>(false);

        private static void DeliverNewIntent(Activity activity, Intent intent)
        {
            var wasResumed = activity.State == Activity.LifeState.Resumed;
            if (wasResumed)
            {
                activity.PerformPause();
            }

            activity.PerformNewIntent(intent);
            Bring(activity);
        }

        /// <summary>Brings a paused or stopped activity back to resumed.</summary>
        private static void Bring(Activity activity)
        {
            if (activity.State == Activity.LifeState.Stopped)
            {
                activity.PerformRestart();
            }

            if (activity.State != Activity.LifeState.Resumed)
            {
                activity.PerformResume();
            }
        }

        internal static void OnFinish(Activity activity)
        {
            if (activity.State == Activity.LifeState.Initialized || activity.State == Activity.LifeState.Created)
            {
                // Finishing inside OnCreate: the launch that is running handles it.
                return;
            }

            MainLoop.Post(() =>
            {
                if (Stack.Contains(activity))
                {
                    Remove(activity, resumeBelow: true);
                }
            });
        }

        private static void Remove(Activity activity, bool resumeBelow)
        {
            var wasTop = Top == activity;
            if (activity.State == Activity.LifeState.Resumed)
            {
                activity.PerformPause();
            }

            Stack.Remove(activity);
            if (resumeBelow && wasTop && Top != null)
            {
                Bring(Top);
            }

            if (activity.State == Activity.LifeState.Paused || activity.State == Activity.LifeState.Started)
            {
                activity.PerformStop();
            }

            if (activity.State != Activity.LifeState.Destroyed)
            {
                activity.PerformDestroy();
            }
        }
    }
}
