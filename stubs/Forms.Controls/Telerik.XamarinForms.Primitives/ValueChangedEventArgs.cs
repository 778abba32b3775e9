// Stand-in for Telerik's Telerik.XamarinForms.Common.ValueChangedEventArgs<T>: the old and new
// value of a changed control property (raised, for example, by RadCalendar.DisplayDateChanged).
using System;

namespace Telerik.XamarinForms.Common
{
    public class ValueChangedEventArgs<T> : EventArgs
    {
        public ValueChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }
}
