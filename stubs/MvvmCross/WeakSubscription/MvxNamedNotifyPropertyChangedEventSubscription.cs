// Stand-in for MvvmCross's weak subscription to one property's changes (written from this app's
// calls): passes on PropertyChanged for that property, or for all properties (empty name).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using MvvmCross.Base;

namespace MvvmCross.WeakSubscription
{
    public class MvxNamedNotifyPropertyChangedEventSubscription<T> : MvxWeakEventSubscription<INotifyPropertyChanged, PropertyChangedEventArgs>
    {
        private readonly string _propertyName;

        public MvxNamedNotifyPropertyChangedEventSubscription(
            INotifyPropertyChanged source,
            Expression<Func<T>> property,
            EventHandler<PropertyChangedEventArgs> targetEventHandler)
            : base(source, typeof(INotifyPropertyChanged).GetEvent(nameof(INotifyPropertyChanged.PropertyChanged)), targetEventHandler)
        {
            _propertyName = MvxPropertyNames.From(property);
        }

        protected override bool ShouldRaise(object sender, PropertyChangedEventArgs e)
        {
            return string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _propertyName;
        }
    }
}
