/*
 * Attaches by reflection. OnAttachedTo looks up the event by name on the view's runtime type,
 * builds a delegate to OnEvent of that event's handler type and subscribes it. OnDetachingFrom
 * removes that same delegate, so _eventInfo and _handler must stay as they were set at attach
 * time. The behaviour mirrors the view's BindingContext through BindingContextChanged, which keeps
 * its Command binding pointed at the current view model. EventName is read only once, on attach,
 * so it must be set before the behaviour is attached.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms.Shared.Behaviours
{
    /// <summary>
    /// Runs Command whenever the view raises the event named EventName. The event args go through
    /// EventArgsConverter, when one is set, and become the command's parameter. The behaviour takes
    /// the view's binding context, so Command can be bound to the view model.
    /// </summary>
    public class EventToCommandBehaviour : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehaviour));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehaviour));

        public static readonly BindableProperty EventArgsConverterProperty =
            BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehaviour));

        private View _view;
        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            _view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnViewBindingContextChanged;

            // A missing event name throws here, before any handler is added, so a misspelt
            // EventName fails at attach time instead of the command silently never running.
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named '{EventName}'.");
            // CreateDelegate accepts events whose handler takes (object, some EventArgs subtype),
            // because OnEvent's EventArgs parameter is less derived than the handler's and
            // delegate parameter contravariance allows that.
            _handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            bindable.BindingContextChanged -= OnViewBindingContextChanged;
            _view = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnViewBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _view.BindingContext;
        }

        private void OnEvent(object sender, EventArgs eventArgs)
        {
            var parameter = EventArgsConverter == null
                ? eventArgs
                : EventArgsConverter.Convert(eventArgs, typeof(object), null, CultureInfo.CurrentCulture);

            // Command is read each time the event fires, so a rebound command takes effect without
            // reattaching; a null command, or CanExecute returning false, drops the event.
            if (Command?.CanExecute(parameter) == true)
            {
                Command.Execute(parameter);
            }
        }
    }
}
