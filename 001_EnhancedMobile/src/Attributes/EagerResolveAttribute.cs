using System;

namespace Enhanced.Mobile.Attributes
{
    /// <summary>
    /// Placed on an assembly; Application resolves Interface once at start-up, after every
    /// registration, so a singleton that only listens to events is built before it is needed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class EagerResolveAttribute : Attribute
    {
        public EagerResolveAttribute(Type @interface)
        {
            Interface = @interface;
        }

        public Type Interface { get; }
    }
}
