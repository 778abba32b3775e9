// Stand-in for MvvmCross's value conversion between a binding's source and target types (written from this
// app's bindings): a value that is not of the target's type is turned into it where a plain conversion
// exists (text for a Text target, enums, numbers, nullable values, implicit operators such as a colour from
// an int).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Binding.Bindings
{
    internal static class MvxValueCoercion
    {
        public static object Coerce(object value, Type targetType)
        {
            if (targetType == null || targetType == typeof(object))
            {
                return value;
            }

            var underlying = Nullable.GetUnderlyingType(targetType);
            if (value == null)
            {
                return targetType.IsValueType && underlying == null ? Activator.CreateInstance(targetType) : null;
            }

            if (targetType.IsInstanceOfType(value))
            {
                return value;
            }

            var type = underlying ?? targetType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }

            var @implicit = FindConversion(value.GetType(), type);
            if (@implicit != null)
            {
                return @implicit.Invoke(null, new[] { value });
            }

            if (type.IsEnum)
            {
                return value is string text
                    ? Enum.Parse(type, text, true)
                    : Enum.ToObject(type, System.Convert.ChangeType(value, Enum.GetUnderlyingType(type), CultureInfo.InvariantCulture));
            }

            if (value.GetType().IsEnum && type.IsPrimitive)
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                return System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            }

            throw new InvalidCastException($"Cannot convert {value.GetType().FullName} to {targetType.FullName}.");
        }

        private static MethodInfo FindConversion(Type from, Type to)
        {
            return to.GetMethods(BindingFlags.Public | BindingFlags.Static)
                       .Concat(from.GetMethods(BindingFlags.Public | BindingFlags.Static))
                       .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit")
                                            && m.ReturnType == to
                                            && m.GetParameters().Length == 1
                                            && m.GetParameters()[0].ParameterType.IsAssignableFrom(from));
        }
    }
}
