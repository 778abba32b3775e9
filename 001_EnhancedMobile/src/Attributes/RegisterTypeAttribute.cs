using System;

namespace Enhanced.Mobile.Attributes
{
    /// <summary>
    /// Placed on an assembly; Application registers Type under Interface, so each resolve builds a
    /// new instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RegisterTypeAttribute : Attribute
    {
        public RegisterTypeAttribute(Type @interface, Type type)
        {
            Interface = @interface;
            Type = type;
        }

        public Type Interface { get; }

        public Type Type { get; }
    }
}
