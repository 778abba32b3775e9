using System;

namespace Enhanced.Mobile.Attributes
{
    /// <summary>
    /// Placed on an assembly; Application registers Type under Interface as one lazily built
    /// instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RegisterSingletonAttribute : Attribute
    {
        public RegisterSingletonAttribute(Type @interface, Type type)
        {
            Interface = @interface;
            Type = type;
        }

        public Type Interface { get; }

        public Type Type { get; }
    }
}
