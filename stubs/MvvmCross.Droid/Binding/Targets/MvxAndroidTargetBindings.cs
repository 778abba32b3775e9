// Stand-in for MvvmCross's Android target bindings (written from this app's bindings): the named targets
// whose view changes the value itself, the Bitmap target of an ImageView, the default target of a view
// bound without For(...), and the lookup from a target name to its binding.
using System;
using System.Linq;
using System.Reflection;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Widget;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.Targets
{
    internal static class MvxTargetBindingFactory
    {
        /// <summary>
        /// The target named <paramref name="name"/> on <paramref name="target"/>, or the view's default one when
        /// the name is empty.
        /// </summary>
        public static MvxTargetBinding Create(object target, string name)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target), "A binding needs a view (the target was null).");
            }

            if (string.IsNullOrEmpty(name))
            {
                name = DefaultName(target);
            }

            switch (target)
            {
                case CompoundButton compoundButton when name == "Checked":
                    return new MvxCompoundButtonCheckedTargetBinding(compoundButton);
                case SwipeRefreshLayout swipeRefreshLayout when name == "Refreshing":
                    return new MvxSwipeRefreshLayoutRefreshingTargetBinding(swipeRefreshLayout);
                case EditText editText when name == "Text":
                    return new MvxEditTextTextTargetBinding(editText);
                case ImageView imageView when name == "Bitmap":
                    return new MvxImageViewBitmapTargetBinding(imageView);
            }

            var type = target.GetType();
            var property = MvxPropertyLookup.Find(type, name);
            if (property != null && property.SetMethod != null && property.SetMethod.IsPublic)
            {
                return new MvxPropertyTargetBinding(target, property);
            }

            var eventInfo = type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
            if (eventInfo != null)
            {
                return new MvxEventCommandTargetBinding(target, eventInfo);
            }

            var setters = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                              .Where(m => m.Name == "Set" + name && m.GetParameters().Length == 1)
                              .ToArray();
            if (setters.Length > 0)
            {
                return new MvxSetterMethodTargetBinding(target, setters);
            }

            // MvvmCross's factory gives null when no target can be made for the name, and the
            // binding then logs a warning and goes on with a target that does nothing; this stub
            // throws here instead, so an unknown target name stops the binding from being made.
            throw new MissingMemberException($"{type.FullName} has no binding target named '{name}'.");
        }

        /// <summary>
        /// What a view is bound by when no target is named: a switch its Checked state, a button its Click, a
        /// text view its Text.
        /// </summary>
        private static string DefaultName(object target)
        {
            switch (target)
            {
                case CompoundButton _:
                    return "Checked";
                case Button _:
                    return "Click";
                case TextView _:
                    return "Text";
                default:
                    throw new ArgumentException($"{target.GetType().FullName} has no default binding target; name one with For(...).");
            }
        }
    }

    internal sealed class MvxCompoundButtonCheckedTargetBinding : MvxTargetBinding
    {
        private readonly CompoundButton _view;

        public MvxCompoundButtonCheckedTargetBinding(CompoundButton view)
            : base(view)
        {
            _view = view;
            _view.CheckedChange += OnCheckedChange;
        }

        public override Type TargetValueType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SetValue(object value)
        {
            _view.Checked = (bool)MvxValueCoercion.Coerce(value, typeof(bool));
        }

        public override void Dispose()
        {
            _view.CheckedChange -= OnCheckedChange;
        }

        private void OnCheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            RaiseValueChanged(e.IsChecked);
        }
    }

    /// <summary>
    /// The spinner of a pull-to-refresh layout; a pull by the user sets it, and that reaches the source.
    /// </summary>
    internal sealed class MvxSwipeRefreshLayoutRefreshingTargetBinding : MvxTargetBinding
    {
        private readonly SwipeRefreshLayout _view;

        public MvxSwipeRefreshLayoutRefreshingTargetBinding(SwipeRefreshLayout view)
            : base(view)
        {
            _view = view;
            _view.Refresh += OnRefresh;
        }

        public override Type TargetValueType => typeof(bool);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SetValue(object value)
        {
            _view.Refreshing = (bool)MvxValueCoercion.Coerce(value, typeof(bool));
        }

        public override void Dispose()
        {
            _view.Refresh -= OnRefresh;
        }

        private void OnRefresh(object sender, EventArgs e)
        {
            RaiseValueChanged(_view.Refreshing);
        }
    }

    /// <summary>
    /// Text typed into an edit box reaches the source.
    /// </summary>
    internal sealed class MvxEditTextTextTargetBinding : MvxTargetBinding
    {
        private readonly EditText _view;

        public MvxEditTextTextTargetBinding(EditText view)
            : base(view)
        {
            _view = view;
            _view.TextChanged += OnTextChanged;
        }

        public override Type TargetValueType => typeof(string);

        public override MvxBindingMode DefaultMode => MvxBindingMode.TwoWay;

        public override void SetValue(object value)
        {
            var text = (string)MvxValueCoercion.Coerce(value, typeof(string)) ?? string.Empty;
            if (_view.Text != text)
            {
                _view.Text = text;
            }
        }

        public override void Dispose()
        {
            _view.TextChanged -= OnTextChanged;
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            RaiseValueChanged(_view.Text);
        }
    }

    internal sealed class MvxImageViewBitmapTargetBinding : MvxTargetBinding
    {
        private readonly ImageView _view;

        public MvxImageViewBitmapTargetBinding(ImageView view)
            : base(view)
        {
            _view = view;
        }

        public override Type TargetValueType => typeof(Bitmap);

        public override void SetValue(object value)
        {
            _view.SetImageBitmap((Bitmap)value);
        }
    }
}
