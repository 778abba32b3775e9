// Stand-in for MvvmCross's target bindings (written from this app's bindings): the view side of a binding.
// A target is found by name on the view: a property ("Visibility", "ItemsSource", "Enabled", any settable
// property of the app's own views), an event fired into an ICommand ("Click"), or a setter method
// ("BackgroundColor" -> SetBackgroundColor, "TextColor" -> SetTextColor). Targets whose view can change the
// value ("Checked", "Refreshing", an EditText's "Text") report the change so that it reaches the source.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.Views;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.Targets
{
    internal abstract class MvxTargetBinding : IDisposable
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        public object Target { get; }

        /// <summary>
        /// The type a converter is asked to produce.
        /// </summary>
        public virtual Type TargetValueType => typeof(object);

        /// <summary>
        /// TwoWay where the view itself changes the value, else OneWay.
        /// </summary>
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;

        /// <summary>
        /// Raised with the view's new value when the view changed it (a tap, a pull, typing).
        /// </summary>
        public event EventHandler<object> ValueChanged;

        public abstract void SetValue(object value);

        protected void RaiseValueChanged(object value)
        {
            ValueChanged?.Invoke(this, value);
        }

        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A public settable property, written by reflection.
    /// </summary>
    internal class MvxPropertyTargetBinding : MvxTargetBinding
    {
        private readonly PropertyInfo _property;

        public MvxPropertyTargetBinding(object target, PropertyInfo property)
            : base(target)
        {
            _property = property;
        }

        public override Type TargetValueType => _property.PropertyType;

        public override void SetValue(object value)
        {
            _property.SetValue(Target, MvxValueCoercion.Coerce(value, _property.PropertyType));
        }
    }

    /// <summary>
    /// An event that runs the bound command when it fires (a view's Click); a view is enabled only while the
    /// command can execute.
    /// </summary>
    internal sealed class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private static readonly MethodInfo HandlerMethod =
            typeof(MvxEventCommandTargetBinding).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        private readonly EventInfo _event;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, EventInfo eventInfo)
            : base(target)
        {
            _event = eventInfo;
            _handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, HandlerMethod);
            _event.AddEventHandler(target, _handler);
        }

        public override Type TargetValueType => typeof(ICommand);

        public override void SetValue(object value)
        {
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
            }

            _command = value as ICommand;
            if (_command != null)
            {
                _command.CanExecuteChanged += OnCanExecuteChanged;
            }

            OnCanExecuteChanged(this, EventArgs.Empty);
        }

        public override void Dispose()
        {
            _event.RemoveEventHandler(Target, _handler);
            if (_command != null)
            {
                _command.CanExecuteChanged -= OnCanExecuteChanged;
                _command = null;
            }
        }

        private void OnEvent(object sender, EventArgs e)
        {
            if (_command != null && _command.CanExecute(null))
            {
                _command.Execute(null);
            }
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            if (Target is View view && _command != null)
            {
                view.Enabled = _command.CanExecute(null);
            }
        }
    }

    /// <summary>
    /// A one-argument setter method ("TextColor" -> SetTextColor(Color)); among overloads, the one that takes
    /// the value as it is, else the first that it converts to.
    /// </summary>
    internal sealed class MvxSetterMethodTargetBinding : MvxTargetBinding
    {
        private readonly MethodInfo[] _methods;

        public MvxSetterMethodTargetBinding(object target, MethodInfo[] methods)
            : base(target)
        {
            _methods = methods;
        }

        public override Type TargetValueType => _methods[0].GetParameters()[0].ParameterType;

        public override void SetValue(object value)
        {
            var method = _methods.FirstOrDefault(m => value != null && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (method != null)
            {
                method.Invoke(Target, new[] { value });
                return;
            }

            Exception failure = null;
            foreach (var candidate in _methods)
            {
                object converted;
                try
                {
                    converted = MvxValueCoercion.Coerce(value, candidate.GetParameters()[0].ParameterType);
                }
                catch (Exception e) when (e is InvalidCastException || e is FormatException || e is ArgumentException)
                {
                    failure = e;
                    continue;
                }

                candidate.Invoke(Target, new[] { converted });
                return;
            }

            throw failure ?? new InvalidCastException($"No {_methods[0].Name} of {Target.GetType().Name} takes {value}.");
        }
    }
}
