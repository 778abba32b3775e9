// Stand-in for the support library's FragmentManager and FragmentTransaction: fragments added to containers
// (looked up by id in the host's views), replaced, removed, shown and hidden, transactions run on the main loop
// (or at once with CommitNow), a back stack that pops by undoing a transaction, and each fragment moved through
// its lifecycle to the state of its host (the activity, or the parent fragment for a child manager).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentManager : Java.Lang.Object
    {
        public const int PopBackStackInclusive = 1;

        private readonly FragmentActivity _activity;
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<Fragment> _active = new List<Fragment>();
        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        private readonly List<FragmentTransaction> _backStack = new List<FragmentTransaction>();
        private readonly List<IOnBackStackChangedListener> _backStackListeners = new List<IOnBackStackChangedListener>();
        private readonly List<(FragmentLifecycleCallbacks Callbacks, bool Recursive)> _callbacks = new List<(FragmentLifecycleCallbacks, bool)>();
        private int _hostState;
        private bool _executing;
        private bool _executeScheduled;
        private int _nextBackStackId;

        internal FragmentManager(FragmentActivity activity)
        {
            _activity = activity;
        }

        internal FragmentManager(Fragment parent)
        {
            ParentFragment = parent;
            _hostState = parent.State;
        }

        internal Fragment ParentFragment { get; }

        private FragmentActivity Activity => _activity ?? ParentFragment?.Activity;

        /// <summary>The fragments added, in the order they were added.</summary>
        public IList<Fragment> Fragments => _added.ToList();

        public int BackStackEntryCount => _backStack.Count;

        public bool IsDestroyed { get; private set; }

        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        /// <summary>The fragment last added to that container, or null.</summary>
        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.Id == id);

        public Fragment FindFragmentByTag(string tag) => _added.LastOrDefault(f => f.Tag == tag);

        public void AddOnBackStackChangedListener(IOnBackStackChangedListener listener) => _backStackListeners.Add(listener);

        public void RemoveOnBackStackChangedListener(IOnBackStackChangedListener listener) => _backStackListeners.Remove(listener);

        public void RegisterFragmentLifecycleCallbacks(FragmentLifecycleCallbacks cb, bool recursive) => _callbacks.Add((cb, recursive));

        public void UnregisterFragmentLifecycleCallbacks(FragmentLifecycleCallbacks cb) => _callbacks.RemoveAll(c => c.Callbacks == cb);

        /// <summary>Runs the transactions committed so far; true when there were any.</summary>
        public bool ExecutePendingTransactions()
        {
            if (_executing)
            {
                throw new Java.Lang.IllegalStateException("FragmentManager is already executing transactions");
            }

            var any = false;
            while (_pending.Count > 0)
            {
                var transaction = _pending[0];
                _pending.RemoveAt(0);
                Run(transaction);
                any = true;
            }

            return any;
        }

        public void PopBackStack() => Schedule(() => PopBackStackImmediate());

        public void PopBackStack(string name, int flags) => Schedule(() => PopBackStackImmediate(name, flags));

        /// <summary>Undoes the last transaction put on the back stack; false when the stack is empty.</summary>
        public bool PopBackStackImmediate()
        {
            ExecutePendingTransactions();
            if (_backStack.Count == 0)
            {
                return false;
            }

            Pop(1);
            return true;
        }

        /// <summary>Pops down to the entry with that name (it too when inclusive); a null name pops the top one.</summary>
        public bool PopBackStackImmediate(string name, int flags)
        {
            ExecutePendingTransactions();
            // A null name pops only the top entry here, even with PopBackStackInclusive, while
            // Android pops the whole back stack in that case.
            if (name == null)
            {
                return PopBackStackImmediate();
            }

            // With PopBackStackInclusive only the topmost entry of that name goes, together with
            // those above it; Android also pops the entries of the same name directly below it.
            var index = _backStack.FindLastIndex(t => t.Name == name);
            if (index < 0)
            {
                return false;
            }

            var count = _backStack.Count - index - ((flags & PopBackStackInclusive) != 0 ? 0 : 1);
            if (count == 0)
            {
                return false;
            }

            Pop(count);
            return true;
        }

        private void Pop(int count)
        {
            for (var i = 0; i < count; i++)
            {
                var transaction = _backStack[_backStack.Count - 1];
                _backStack.RemoveAt(_backStack.Count - 1);
                _executing = true;
                try
                {
                    transaction.Undo();
                }
                finally
                {
                    _executing = false;
                }
            }

            BackStackChanged();
        }

        private void Schedule(Action action)
        {
            MainLoop.Post(action);
        }

        internal int Enqueue(FragmentTransaction transaction)
        {
            var id = -1;
            if (transaction.AddedToBackStack)
            {
                id = _nextBackStackId++;
            }

            _pending.Add(transaction);
            if (!_executeScheduled)
            {
                _executeScheduled = true;
                MainLoop.Post(() =>
                {
                    _executeScheduled = false;
                    if (!IsDestroyed && !_executing)
                    {
                        ExecutePendingTransactions();
                    }
                });
            }

            return id;
        }

        internal void RunNow(FragmentTransaction transaction)
        {
            // Pending transactions run first here, while Android's CommitNow runs only this
            // transaction and leaves earlier commits pending.
            ExecutePendingTransactions();
            Run(transaction);
        }

        private void Run(FragmentTransaction transaction)
        {
            _executing = true;
            try
            {
                transaction.Execute();
            }
            finally
            {
                _executing = false;
            }

            if (transaction.AddedToBackStack)
            {
                _backStack.Add(transaction);
                BackStackChanged();
            }
        }

        private void BackStackChanged()
        {
            foreach (var listener in _backStackListeners.ToArray())
            {
                listener.OnBackStackChanged();
            }
        }

        internal void AddFragment(Fragment fragment, int containerId, string tag, ViewGroup container)
        {
            if (fragment.Added && fragment.FragmentManager == this)
            {
                throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment);
            }

            if (fragment.FragmentManager != null && fragment.FragmentManager != this)
            {
                throw new Java.Lang.IllegalStateException("Fragment " + fragment + " is already active in another FragmentManager");
            }

            if (containerId != 0)
            {
                fragment.Id = containerId;
            }

            if (tag != null)
            {
                fragment.Tag = tag;
            }

            fragment.FragmentManager = this;
            fragment.Added = true;
            fragment.IsRemoving = false;
            fragment.IsDetached = false;
            fragment.Container = container;
            _added.Add(fragment);
            if (!_active.Contains(fragment))
            {
                _active.Add(fragment);
            }

            MoveToState(fragment, _hostState);
        }

        /// <summary>Removes a fragment; one kept for the back stack keeps its instance (view destroyed), else it is destroyed.</summary>
        internal void RemoveFragment(Fragment fragment, bool keepForBackStack)
        {
            _added.Remove(fragment);
            fragment.Added = false;
            fragment.IsRemoving = true;
            MoveToState(fragment, keepForBackStack ? Fragment.Created : Fragment.Initializing);
            if (!keepForBackStack)
            {
                _active.Remove(fragment);
                fragment.FragmentManager = null;
            }
        }

        internal IEnumerable<Fragment> InContainer(int containerId) => _added.Where(f => f.Id == containerId).ToList();

        internal void SetHidden(Fragment fragment, bool hidden)
        {
            if (fragment.IsHidden == hidden)
            {
                return;
            }

            fragment.IsHidden = hidden;
            if (fragment.View != null)
            {
                fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
            }

            fragment.OnHiddenChanged(hidden);
        }

        internal void SetDetached(Fragment fragment, bool detached)
        {
            if (detached)
            {
                if (fragment.IsDetached)
                {
                    return;
                }

                fragment.IsDetached = true;
                _added.Remove(fragment);
                fragment.Added = false;
                MoveToState(fragment, Fragment.Created);
            }
            else
            {
                if (!fragment.IsDetached)
                {
                    return;
                }

                fragment.IsDetached = false;
                fragment.Added = true;
                _added.Add(fragment);
                MoveToState(fragment, _hostState);
            }
        }

        // The host's state changes: every fragment added follows it.
        internal void DispatchCreate() => DispatchState(Fragment.Created);

        internal void DispatchActivityCreated() => DispatchState(Fragment.ActivityCreated);

        internal void DispatchStart() => DispatchState(Fragment.Started);

        internal void DispatchResume() => DispatchState(Fragment.Resumed);

        internal void DispatchPause() => DispatchState(Fragment.Started);

        internal void DispatchStop() => DispatchState(Fragment.ActivityCreated);

        internal void DispatchDestroyView() => DispatchState(Fragment.Created);

        /// <summary>Every fragment of the manager, those kept for the back stack too, is destroyed.</summary>
        internal void DispatchDestroy()
        {
            DispatchState(Fragment.Initializing);
            foreach (var fragment in _active.ToList())
            {
                MoveToState(fragment, Fragment.Initializing);
            }

            IsDestroyed = true;
        }

        internal void DispatchSaveInstanceState(Bundle outState)
        {
            foreach (var fragment in _added.ToList())
            {
                // Each fragment writes into a bundle that is then dropped, and every lifecycle
                // call below gets a null saved state; Android keeps these bundles with the host's
                // state and hands them back when the fragment is created again.
                fragment.OnSaveInstanceState(new Bundle());
                fragment.ExistingChildFragmentManager?.DispatchSaveInstanceState(outState);
            }
        }

        private void DispatchState(int state)
        {
            _hostState = state;
            if (state >= Fragment.Created && !_executing)
            {
                ExecutePendingTransactions();
            }

            foreach (var fragment in _added.ToList())
            {
                MoveToState(fragment, state);
            }
        }

        private void MoveToState(Fragment f, int target)
        {
            if (f.State < target)
            {
                if (f.State == Fragment.Initializing)
                {
                    f.Activity = Activity ?? throw new Java.Lang.IllegalStateException("Fragment host is gone: " + f);
                    f.OnAttach(f.Activity);
                    Notify(f, (c, m) => c.OnFragmentAttached(m, f, f.Activity));
                    f.OnCreate(null);
                    f.State = Fragment.Created;
                    Notify(f, (c, m) => c.OnFragmentCreated(m, f, null));
                    f.ExistingChildFragmentManager?.DispatchCreate();
                }

                if (f.State == Fragment.Created && target > Fragment.Created)
                {
                    CreateView(f);
                    // No OnFragmentActivityCreated callback is sent here, although Android's
                    // lifecycle callbacks have one for this step.
                    f.OnActivityCreated(null);
                    f.State = Fragment.ActivityCreated;
                    f.ExistingChildFragmentManager?.DispatchActivityCreated();
                }

                if (f.State == Fragment.ActivityCreated && target > Fragment.ActivityCreated)
                {
                    f.OnStart();
                    f.State = Fragment.Started;
                    Notify(f, (c, m) => c.OnFragmentStarted(m, f));
                    f.ExistingChildFragmentManager?.DispatchStart();
                }

                if (f.State == Fragment.Started && target > Fragment.Started)
                {
                    f.OnResume();
                    f.State = Fragment.Resumed;
                    Notify(f, (c, m) => c.OnFragmentResumed(m, f));
                    f.ExistingChildFragmentManager?.DispatchResume();
                }
            }
            else if (f.State > target)
            {
                if (f.State == Fragment.Resumed && target < Fragment.Resumed)
                {
                    f.ExistingChildFragmentManager?.DispatchPause();
                    f.OnPause();
                    f.State = Fragment.Started;
                    Notify(f, (c, m) => c.OnFragmentPaused(m, f));
                }

                if (f.State == Fragment.Started && target < Fragment.Started)
                {
                    f.ExistingChildFragmentManager?.DispatchStop();
                    f.OnStop();
                    f.State = Fragment.ActivityCreated;
                    Notify(f, (c, m) => c.OnFragmentStopped(m, f));
                }

                if (f.State == Fragment.ActivityCreated && target < Fragment.ActivityCreated)
                {
                    f.ExistingChildFragmentManager?.DispatchDestroyView();
                    f.OnDestroyView();
                    var view = f.View;
                    if (view?.Parent is ViewGroup parent)
                    {
                        parent.RemoveView(view);
                    }

                    f.View = null;
                    f.State = Fragment.Created;
                    Notify(f, (c, m) => c.OnFragmentViewDestroyed(m, f));
                }

                if (f.State == Fragment.Created && target < Fragment.Created)
                {
                    f.ExistingChildFragmentManager?.DispatchDestroy();
                    f.OnDestroy();
                    Notify(f, (c, m) => c.OnFragmentDestroyed(m, f));
                    f.OnDetach();
                    f.State = Fragment.Initializing;
                    Notify(f, (c, m) => c.OnFragmentDetached(m, f));
                    f.Activity = null;
                }
            }
        }

        private void CreateView(Fragment f)
        {
            // A container out of the host's view (that view made again) gives way to the one of that id in the new view.
            ViewGroup container = f.Container;
            if ((container == null || !InHostView(container)) && f.Id != 0)
            {
                container = FindContainer(f.Id) ?? container ?? throw new Java.Lang.IllegalArgumentException(
                    "No view found for id 0x" + f.Id.ToString("x") + " (" + (Android.Content.Res.ResourceStore.GetName("id", f.Id) ?? "unknown") + ") for fragment " + f);
            }

            var inflater = LayoutInflater.From(f.Activity);
            var view = f.OnCreateView(inflater, container, null);
            if (view == null)
            {
                return;
            }

            f.View = view;
            if (container != null && view.Parent == null)
            {
                container.AddView(view);
            }

            if (f.IsHidden)
            {
                view.Visibility = ViewStates.Gone;
            }

            f.OnViewCreated(view, null);
            Notify(f, (c, m) => c.OnFragmentViewCreated(m, f, view, null));
        }

        private bool InHostView(View view)
        {
            var host = ParentFragment != null ? ParentFragment.View : _activity?.Window.DecorView;
            while (view != null && view != host)
            {
                view = view.Parent as View;
            }

            return view != null;
        }

        private ViewGroup FindContainer(int id)
        {
            if (ParentFragment != null)
            {
                return ParentFragment.View?.FindViewById(id) as ViewGroup;
            }

            return _activity?.FindViewById(id) as ViewGroup;
        }

        /// <summary>
        /// This manager's callbacks run first, then the recursive ones of each ancestor manager;
        /// Android calls the ancestors' recursive callbacks before this manager's own.
        /// </summary>
        private void Notify(Fragment f, Action<FragmentLifecycleCallbacks, FragmentManager> call)
        {
            var manager = this;
            var nested = false;
            while (manager != null)
            {
                foreach (var (callbacks, recursive) in manager._callbacks.ToArray())
                {
                    if (!nested || recursive)
                    {
                        call(callbacks, this);
                    }
                }

                manager = manager.ParentFragment?.FragmentManager;
                nested = true;
            }
        }

        public interface IOnBackStackChangedListener
        {
            void OnBackStackChanged();
        }

        public interface IBackStackEntry
        {
            int Id { get; }

            string Name { get; }
        }

        public abstract class FragmentLifecycleCallbacks : Java.Lang.Object
        {
            public virtual void OnFragmentAttached(FragmentManager fm, Fragment f, Context context)
            {
            }

            public virtual void OnFragmentCreated(FragmentManager fm, Fragment f, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentViewCreated(FragmentManager fm, Fragment f, View v, Bundle savedInstanceState)
            {
            }

            public virtual void OnFragmentStarted(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentResumed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentPaused(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentStopped(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentViewDestroyed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentDestroyed(FragmentManager fm, Fragment f)
            {
            }

            public virtual void OnFragmentDetached(FragmentManager fm, Fragment f)
            {
            }
        }
    }

    public class FragmentTransaction : Java.Lang.Object, FragmentManager.IBackStackEntry
    {
        private enum Command
        {
            Add,
            Replace,
            Remove,
            Show,
            Hide,
            Detach,
            Attach,
        }

        private sealed class Operation
        {
            public Command Command;
            public Fragment Fragment;
            public int ContainerId;
            public string Tag;
            public ViewGroup Container;
            public List<Fragment> Replaced = new List<Fragment>();
        }

        private readonly FragmentManager _manager;
        private readonly List<Operation> _operations = new List<Operation>();
        private bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        public int Id { get; private set; } = -1;

        public string Name { get; private set; }

        internal bool AddedToBackStack { get; private set; }

        public bool IsEmpty => _operations.Count == 0;

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(Command.Add, fragment, containerViewId, tag);

        public FragmentTransaction Add(Fragment fragment, string tag) => With(Command.Add, fragment, 0, tag);

        /// <summary>Adds into a given container view (as a pager adapter does).</summary>
        internal FragmentTransaction AddInto(ViewGroup container, Fragment fragment, string tag)
        {
            With(Command.Add, fragment, container.Id, tag);
            _operations[_operations.Count - 1].Container = container;
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag)
        {
            if (containerViewId == 0)
            {
                throw new Java.Lang.IllegalArgumentException("Must use non-zero containerViewId");
            }

            return With(Command.Replace, fragment, containerViewId, tag);
        }

        public FragmentTransaction Remove(Fragment fragment) => With(Command.Remove, fragment, 0, null);

        public FragmentTransaction Show(Fragment fragment) => With(Command.Show, fragment, 0, null);

        public FragmentTransaction Hide(Fragment fragment) => With(Command.Hide, fragment, 0, null);

        public FragmentTransaction Detach(Fragment fragment) => With(Command.Detach, fragment, 0, null);

        public FragmentTransaction Attach(Fragment fragment) => With(Command.Attach, fragment, 0, null);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            Name = name;
            return this;
        }

        /// <summary>
        /// Animations and transitions are ignored, so fragments change at once, while Android plays
        /// the given animations.
        /// </summary>
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;

        public FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

        public FragmentTransaction SetTransition(int transit) => this;

        /// <summary>
        /// Ignored: operations always run one by one in the order given, while Android may merge
        /// and reorder them when this is true.
        /// </summary>
        public FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

        private FragmentTransaction With(Command command, Fragment fragment, int containerId, string tag)
        {
            if (fragment == null)
            {
                throw new Java.Lang.IllegalArgumentException("Cannot " + command.ToString().ToLowerInvariant() + " a null fragment");
            }

            _operations.Add(new Operation { Command = command, Fragment = fragment, ContainerId = containerId, Tag = tag });
            return this;
        }

        /// <summary>Runs on the main loop; the back stack id when added to the back stack, else -1.</summary>
        public int Commit()
        {
            MarkCommitted();
            Id = _manager.Enqueue(this);
            return Id;
        }

        /// <summary>
        /// Behaves the same as Commit here, because Commit never checks for saved state; on
        /// Android, Commit throws once the host has saved its state, and only this form still goes
        /// ahead.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();

        public void CommitNow()
        {
            if (AddedToBackStack)
            {
                throw new Java.Lang.IllegalStateException("This transaction is already being added to the back stack");
            }

            MarkCommitted();
            _manager.RunNow(this);
        }

        /// <summary>
        /// Behaves the same as CommitNow for the same reason; on Android, only this form is
        /// accepted after the host has saved its state.
        /// </summary>
        public void CommitNowAllowingStateLoss() => CommitNow();

        private void MarkCommitted()
        {
            if (_committed)
            {
                throw new Java.Lang.IllegalStateException("commit already called");
            }

            _committed = true;
        }

        internal void Execute()
        {
            foreach (var operation in _operations)
            {
                var fragment = operation.Fragment;
                switch (operation.Command)
                {
                    case Command.Add:
                        _manager.AddFragment(fragment, operation.ContainerId, operation.Tag, operation.Container);
                        break;
                    case Command.Replace:
                        foreach (var old in _manager.InContainer(operation.ContainerId).Where(f => f != fragment))
                        {
                            operation.Replaced.Add(old);
                            _manager.RemoveFragment(old, AddedToBackStack);
                        }

                        if (!(fragment.Added && fragment.FragmentManager == _manager))
                        {
                            _manager.AddFragment(fragment, operation.ContainerId, operation.Tag, null);
                        }

                        break;
                    case Command.Remove:
                        _manager.RemoveFragment(fragment, AddedToBackStack);
                        break;
                    case Command.Show:
                        _manager.SetHidden(fragment, false);
                        break;
                    case Command.Hide:
                        _manager.SetHidden(fragment, true);
                        break;
                    case Command.Detach:
                        _manager.SetDetached(fragment, true);
                        break;
                    case Command.Attach:
                        _manager.SetDetached(fragment, false);
                        break;
                }
            }
        }

        /// <summary>Undoes the transaction (a back stack pop), operations last to first.</summary>
        internal void Undo()
        {
            for (var index = _operations.Count - 1; index >= 0; index--)
            {
                var operation = _operations[index];
                var fragment = operation.Fragment;
                switch (operation.Command)
                {
                    case Command.Add:
                        _manager.RemoveFragment(fragment, false);
                        break;
                    case Command.Replace:
                        _manager.RemoveFragment(fragment, false);
                        foreach (var old in operation.Replaced)
                        {
                            _manager.AddFragment(old, old.Id, null, null);
                        }

                        break;
                    case Command.Remove:
                        _manager.AddFragment(fragment, fragment.Id, null, null);
                        break;
                    case Command.Show:
                        _manager.SetHidden(fragment, true);
                        break;
                    case Command.Hide:
                        _manager.SetHidden(fragment, false);
                        break;
                    case Command.Detach:
                        _manager.SetDetached(fragment, false);
                        break;
                    case Command.Attach:
                        _manager.SetDetached(fragment, true);
                        break;
                }
            }
        }
    }
}
