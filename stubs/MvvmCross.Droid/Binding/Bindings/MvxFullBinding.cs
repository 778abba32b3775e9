// Stand-in for MvvmCross's full binding (written from this app's bindings): joins a source path on a binding
// context's data context to a view's target. The value moves to the view when the binding is applied, when
// the data context is replaced and whenever a property on the path changes (always on the main loop); it
// moves back to the source, through ConvertBack where there is a converter, when the view changes it and
// the binding is two-way. A path that cannot be read gives the fallback value, if there is one.
using System;
using System.Globalization;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Targets;
using MvvmCross.Converters;

namespace MvvmCross.Binding.Bindings
{
    internal sealed class MvxFullBinding : IDisposable
    {
        private readonly IMvxBindingContext _context;
        private readonly MvxBindingDescription _description;
        private readonly MvxSourcePath _source;
        private readonly MvxTargetBinding _target;
        private readonly MvxBindingMode _mode;
        private bool _updatingTarget;
        private bool _disposed;

        public MvxFullBinding(IMvxBindingContext context, MvxBindingDescription description)
        {
            _context = context;
            _description = description;
            _target = MvxTargetBindingFactory.Create(description.Target, description.TargetName);
            _mode = description.Mode == MvxBindingMode.Default ? _target.DefaultMode : description.Mode;
            _source = new MvxSourcePath(description.SourcePath);

            _source.Changed += OnSourceChanged;
            _target.ValueChanged += OnTargetValueChanged;
            _context.DataContextChanged += OnDataContextChanged;
            _source.SetRoot(_context.DataContext);
            if (_mode != MvxBindingMode.OneWayToSource)
            {
                UpdateTarget();
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            _context.DataContextChanged -= OnDataContextChanged;
            _source.Changed -= OnSourceChanged;
            _source.Dispose();
            _target.ValueChanged -= OnTargetValueChanged;
            _target.Dispose();
        }

        private void OnDataContextChanged(object sender, EventArgs e)
        {
            OnMainLoop(() =>
            {
                _source.SetRoot(_context.DataContext);
                if (_mode != MvxBindingMode.OneWayToSource)
                {
                    UpdateTarget();
                }
            });
        }

        private void OnSourceChanged(object sender, EventArgs e)
        {
            if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay)
            {
                UpdateTarget();
            }
        }

        private void UpdateTarget()
        {
            if (_disposed)
            {
                return;
            }

            object value;
            try
            {
                if (!_source.TryGetValue(out value))
                {
                    if (_description.HasFallback)
                    {
                        SetTarget(_description.FallbackValue);
                    }

                    return;
                }

                var converter = _description.Converter;
                if (converter != null)
                {
                    value = converter.Convert(value, _target.TargetValueType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }
            }
            catch (Exception exception)
            {
                MvxBindingLog.Error(exception, $"reading '{_description.SourcePath}' for {Describe()}");
                if (_description.HasFallback)
                {
                    SetTarget(_description.FallbackValue);
                }

                return;
            }

            SetTarget(value);
        }

        private void SetTarget(object value)
        {
            _updatingTarget = true;
            try
            {
                _target.SetValue(value);
            }
            catch (Exception exception)
            {
                MvxBindingLog.Error(exception, $"setting {Describe()} to '{value}'");
                if (_description.HasFallback && !Equals(value, _description.FallbackValue))
                {
                    SetTarget(_description.FallbackValue);
                }
            }
            finally
            {
                _updatingTarget = false;
            }
        }

        private void OnTargetValueChanged(object sender, object value)
        {
            if (_updatingTarget || (_mode != MvxBindingMode.TwoWay && _mode != MvxBindingMode.OneWayToSource))
            {
                return;
            }

            try
            {
                var converter = _description.Converter;
                if (converter != null)
                {
                    value = converter.ConvertBack(value, typeof(object), _description.ConverterParameter, CultureInfo.CurrentUICulture);
                }

                _source.TrySetValue(value);
            }
            catch (NotSupportedException)
            {
                // A converter that does not convert back leaves the source as it is.
            }
            catch (Exception exception)
            {
                MvxBindingLog.Error(exception, $"writing '{_description.SourcePath}' from {Describe()}");
            }
        }

        private string Describe()
        {
            return $"{_description.Target.GetType().Name}.{(string.IsNullOrEmpty(_description.TargetName) ? "(default)" : _description.TargetName)}";
        }

        private static void OnMainLoop(Action action)
        {
            if (MainLoop.IsMainThread)
            {
                action();
            }
            else
            {
                MainLoop.Post(action);
            }
        }
    }

    /// <summary>
    /// What one binding joins: the view and its target, the source path, the converter with its parameter,
    /// the fallback value and the mode.
    /// </summary>
    internal sealed class MvxBindingDescription
    {
        public object Target { get; set; }

        public string TargetName { get; set; }

        public string SourcePath { get; set; }

        public IMvxValueConverter Converter { get; set; }

        public object ConverterParameter { get; set; }

        public object FallbackValue { get; set; }

        public bool HasFallback { get; set; }

        public MvxBindingMode Mode { get; set; }
    }
}
