// Stand-in for MvvmCross's WeakSubscribe extension methods (written from this app's calls): each
// returns a subscription to dispose when the subscriber is done.
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Base;

namespace MvvmCross.WeakSubscription
{
    public static class MvxWeakSubscriptionExtensions
    {
        /// <summary>
        /// Changes of one property, named by an expression such as () => viewModel.IsToday.
        /// </summary>
        public static MvxNamedNotifyPropertyChangedEventSubscription<T> WeakSubscribe<T>(
            this INotifyPropertyChanged source,
            Expression<Func<T>> property,
            EventHandler<PropertyChangedEventArgs> eventHandler)
        {
            return new MvxNamedNotifyPropertyChangedEventSubscription<T>(source, property, eventHandler);
        }

        /// <summary>
        /// CollectionChanged of a collection.
        /// </summary>
        public static MvxWeakEventSubscription<INotifyCollectionChanged, NotifyCollectionChangedEventArgs> WeakSubscribe(
            this INotifyCollectionChanged source,
            EventHandler<NotifyCollectionChangedEventArgs> eventHandler)
        {
            return new MvxWeakEventSubscription<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>(
                source,
                typeof(INotifyCollectionChanged).GetEvent(nameof(INotifyCollectionChanged.CollectionChanged)),
                eventHandler);
        }

        /// <summary>
        /// CanExecuteChanged of a command.
        /// </summary>
        public static MvxWeakEventSubscription<ICommand, EventArgs> WeakSubscribe(
            this ICommand source,
            EventHandler<EventArgs> eventHandler)
        {
            return new MvxWeakEventSubscription<ICommand, EventArgs>(
                source,
                typeof(ICommand).GetEvent(nameof(ICommand.CanExecuteChanged)),
                eventHandler);
        }

        /// <summary>
        /// The event <paramref name="eventInfo"/> of <paramref name="source"/>.
        /// </summary>
        public static MvxWeakEventSubscription<object, EventArgs> WeakSubscribe(
            this EventInfo eventInfo,
            object source,
            EventHandler<EventArgs> eventHandler)
        {
            return new MvxWeakEventSubscription<object, EventArgs>(source, eventInfo, eventHandler);
        }

        /// <summary>
        /// The event <paramref name="eventInfo"/> of <paramref name="source"/>, whose arguments carry a
        /// value of type <typeparamref name="T"/>.
        /// </summary>
        public static MvxWeakEventSubscription<object, MvxValueEventArgs<T>> WeakSubscribe<T>(
            this EventInfo eventInfo,
            object source,
            EventHandler<MvxValueEventArgs<T>> eventHandler)
        {
            return new MvxWeakEventSubscription<object, MvxValueEventArgs<T>>(source, eventInfo, eventHandler);
        }

        /// <summary>
        /// The event named <paramref name="eventName"/>, looked up on the source's own type and then
        /// on <typeparamref name="TSource"/> and its interfaces.
        /// </summary>
        public static MvxWeakEventSubscription<TSource, EventArgs> WeakSubscribe<TSource>(
            this TSource source,
            string eventName,
            EventHandler eventHandler)
            where TSource : class
        {
            var eventInfo = source.GetType().GetEvent(eventName)
                            ?? new[] { typeof(TSource) }.Concat(typeof(TSource).GetInterfaces())
                                .Select(t => t.GetEvent(eventName))
                                .FirstOrDefault(e => e != null)
                            ?? throw new ArgumentException($"{source.GetType().Name} has no event {eventName}.", nameof(eventName));
            return new MvxWeakEventSubscription<TSource, EventArgs>(source, eventInfo, eventHandler);
        }
    }
}
