// Stand-in for MvvmCross's source steps (written from this app's bindings): a property path such as
// "ImagesViewModel.ShowImageCommand" read from a data context, watched at every step through
// INotifyPropertyChanged so that a change anywhere on the path gives the new value; the last step can be
// written back for two-way bindings. Changes are followed on Android's main loop. "." (or an empty path) is
// the data context itself.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace MvvmCross.Binding.Bindings
{
    internal sealed class MvxSourcePath : IDisposable
    {
        private readonly string[] _names;
        private readonly object[] _objects;
        private readonly INotifyPropertyChanged[] _subscribed;
        private object _root;

        public MvxSourcePath(string path)
        {
            var trimmed = (path ?? string.Empty).Trim();
            _names = trimmed.Length == 0 || trimmed == "."
                ? new string[0]
                : trimmed.Split('.').Select(n => n.Trim()).ToArray();
            _objects = new object[_names.Length];
            _subscribed = new INotifyPropertyChanged[_names.Length];
        }

        /// <summary>
        /// Raised on the main loop when a property on the path changes.
        /// </summary>
        public event EventHandler Changed;

        public void SetRoot(object root)
        {
            _root = root;
            Hook(0);
        }

        /// <summary>
        /// False when there is no data context or a step before the last one is null or lacks the property.
        /// </summary>
        public bool TryGetValue(out object value)
        {
            value = null;
            var current = _root;
            if (current == null)
            {
                return false;
            }

            for (var i = 0; i < _names.Length; i++)
            {
                if (current == null)
                {
                    return false;
                }

                var property = MvxPropertyLookup.Find(current.GetType(), _names[i]);
                if (property == null || !property.CanRead)
                {
                    return false;
                }

                current = property.GetValue(current);
            }

            value = current;
            return true;
        }

        /// <summary>
        /// Writes the last step's property. False when the path cannot be reached or the property has no
        /// public setter.
        /// </summary>
        public bool TrySetValue(object value)
        {
            if (_names.Length == 0 || _root == null)
            {
                return false;
            }

            var owner = _root;
            for (var i = 0; i < _names.Length - 1; i++)
            {
                var step = MvxPropertyLookup.Find(owner.GetType(), _names[i]);
                owner = step?.GetValue(owner);
                if (owner == null)
                {
                    return false;
                }
            }

            var property = MvxPropertyLookup.Find(owner.GetType(), _names[_names.Length - 1]);
            if (property == null || property.SetMethod == null || !property.SetMethod.IsPublic)
            {
                return false;
            }

            property.SetValue(owner, MvxValueCoercion.Coerce(value, property.PropertyType));
            return true;
        }

        public void Dispose()
        {
            Unhook(0);
            _root = null;
        }

        /// <summary>
        /// Re-reads the objects from step <paramref name="from"/> on and listens to each of them.
        /// </summary>
        private void Hook(int from)
        {
            Unhook(from);
            var current = from == 0 ? _root : _objects[from - 1];
            for (var i = from; i < _names.Length; i++)
            {
                _objects[i] = current;
                if (current == null)
                {
                    break;
                }

                if (current is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnPropertyChanged;
                    _subscribed[i] = notifying;
                }

                var property = MvxPropertyLookup.Find(current.GetType(), _names[i]);
                current = property != null && property.CanRead ? property.GetValue(current) : null;
            }
        }

        private void Unhook(int from)
        {
            for (var i = from; i < _names.Length; i++)
            {
                if (_subscribed[i] != null)
                {
                    _subscribed[i].PropertyChanged -= OnPropertyChanged;
                    _subscribed[i] = null;
                }

                _objects[i] = null;
            }
        }

        /// <summary>
        /// A change raised off the main thread is handled on the main loop.
        /// </summary>
        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!MainLoop.IsMainThread)
            {
                MainLoop.Post(() => OnPropertyChanged(sender, e));
                return;
            }

            for (var i = 0; i < _names.Length; i++)
            {
                if (!ReferenceEquals(_objects[i], sender))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _names[i])
                {
                    if (i + 1 < _names.Length)
                    {
                        Hook(i + 1);
                    }

                    Changed?.Invoke(this, EventArgs.Empty);
                }

                return;
            }
        }
    }

    internal static class MvxPropertyLookup
    {
        /// <summary>
        /// The public instance property of that name; where a derived type hides a base one ("new"), the most
        /// derived declaration.
        /// </summary>
        public static PropertyInfo Find(Type type, string name)
        {
            PropertyInfo found = null;
            var depth = -1;
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.Name != name || property.GetIndexParameters().Length != 0)
                {
                    continue;
                }

                var propertyDepth = Depth(property.DeclaringType);
                if (propertyDepth > depth)
                {
                    found = property;
                    depth = propertyDepth;
                }
            }

            return found;
        }

        private static int Depth(Type type)
        {
            var depth = 0;
            for (var t = type; t != null; t = t.BaseType)
            {
                depth++;
            }

            return depth;
        }
    }
}
