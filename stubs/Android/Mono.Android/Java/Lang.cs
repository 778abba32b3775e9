// Stand-in for Mono.Android's Java.Lang types: Object (the base of every Android type here, a plain managed
// object with a made-up Handle), the boxed values a Bundle hands back, Runnable and the exceptions Android throws.
using System;
using System.Threading;

namespace Java.Lang
{
    public interface IRunnable
    {
        void Run();
    }

    public interface ICharSequence
    {
        char CharAt(int index);

        int Length();
    }

    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        private static long s_lastHandle;
        private IntPtr _handle;

        public Object()
        {
            _handle = new IntPtr(Interlocked.Increment(ref s_lastHandle));
        }

        /// <summary>Non-zero until the object is disposed, as a Java peer's handle is.</summary>
        public IntPtr Handle => _handle;

        public void Dispose()
        {
            if (_handle == IntPtr.Zero)
            {
                return;
            }

            Dispose(true);
            _handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new Boolean(value);
        public static implicit operator Object(double value) => new Double(value);
        public static implicit operator Object(float value) => new Float(value);

        public static explicit operator string(Object value) => value?.ToString();
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator long(Object value) => ((Long)value).LongValue();
        public static explicit operator bool(Object value) => ((Boolean)value).BooleanValue();
        public static explicit operator double(Object value) => ((Double)value).DoubleValue();
        public static explicit operator float(Object value) => ((Float)value).FloatValue();

        /// <summary>Boxes a plain value the way Java hands it out (string, int, bool ... become Java.Lang objects).</summary>
        internal static Object FromValue(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case string s: return new String(s);
                case int i: return new Integer(i);
                case long l: return new Long(l);
                case bool b: return new Boolean(b);
                case double d: return new Double(d);
                case float f: return new Float(f);
                default: return new ValueHolder(value);
            }
        }

        /// <summary>The plain value of a boxed Java value; other objects are returned as they are.</summary>
        internal static object ToValue(object value)
        {
            switch (value)
            {
                case String s: return s.ToString();
                case Integer i: return i.IntValue();
                case Long l: return l.LongValue();
                case Boolean b: return b.BooleanValue();
                case Double d: return d.DoubleValue();
                case Float f: return f.FloatValue();
                case ValueHolder h: return h.Value;
                default: return value;
            }
        }
    }

    /// <summary>Any other value (an array, a list) handed out as a Java object.</summary>
    internal sealed class ValueHolder : Object
    {
        public ValueHolder(object value)
        {
            Value = value;
        }

        public object Value { get; }

        public override string ToString() => Value?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value ?? string.Empty;
        }

        public char CharAt(int index) => _value[index];

        public int Length() => _value.Length;

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is String other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Integer : Object
    {
        private readonly int _value;

        public Integer(int value)
        {
            _value = value;
        }

        public int IntValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Integer other && other._value == _value;

        public override int GetHashCode() => _value;
    }

    public sealed class Long : Object
    {
        private readonly long _value;

        public Long(long value)
        {
            _value = value;
        }

        public long LongValue() => _value;

        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override bool Equals(object obj) => obj is Long other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Boolean : Object
    {
        private readonly bool _value;

        public Boolean(bool value)
        {
            _value = value;
        }

        public bool BooleanValue() => _value;

        public override string ToString() => _value ? "true" : "false";

        public override bool Equals(object obj) => obj is Boolean other && other._value == _value;

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Double : Object
    {
        private readonly double _value;

        public Double(double value)
        {
            _value = value;
        }

        public double DoubleValue() => _value;

        /// <summary>
        /// Whole numbers print without a fraction here (1.0 gives "1"), while Java's
        /// Double.toString gives "1.0".
        /// </summary>
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// This uses .NET's double.Equals, which counts 0.0 and -0.0 as equal, while Java's
        /// Double.equals tells them apart; both count NaN as equal to NaN.
        /// </summary>
        public override bool Equals(object obj) => obj is Double other && other._value.Equals(_value);

        public override int GetHashCode() => _value.GetHashCode();
    }

    public sealed class Float : Object
    {
        private readonly float _value;

        public Float(float value)
        {
            _value = value;
        }

        public float FloatValue() => _value;

        /// <summary>
        /// As with Double, 2f prints "2" here but "2.0" in Java.
        /// </summary>
        public override string ToString() => _value.ToString(System.Globalization.CultureInfo.InvariantCulture);

        /// <summary>
        /// As with Double, 0f and -0f are equal here but differ under Java's Float.equals.
        /// </summary>
        public override bool Equals(object obj) => obj is Float other && other._value.Equals(_value);

        public override int GetHashCode() => _value.GetHashCode();
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action _action;

        public Runnable(Action action)
        {
            _action = action;
        }

        public virtual void Run()
        {
            _action?.Invoke();
        }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static long NanoTime() => System.Diagnostics.Stopwatch.GetTimestamp() * (1_000_000_000L / System.Diagnostics.Stopwatch.Frequency);
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception inner) : base(message, inner)
        {
        }
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException()
        {
        }

        public RuntimeException(string message) : base(message)
        {
        }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException(string message) : base(message)
        {
        }
    }

    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    public class SecurityException : RuntimeException
    {
        public SecurityException(string message) : base(message)
        {
        }
    }
}
