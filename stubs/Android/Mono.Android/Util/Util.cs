// Stand-in for Mono.Android's Android.Util: display metrics of the stand-in device, unit conversion, the layout
// attribute set handed to view constructors, and Log (kept in memory, echoed to Log.Output when the host sets one).
using System;
using System.Collections.Generic;
using System.IO;

namespace Android.Util
{
    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }

        public int HeightPixels { get; set; }

        public float Density { get; set; }

        public float ScaledDensity { get; set; }

        /// <summary>
        /// Android keeps densityDpi as a field of its own, but in this stub it is derived from
        /// Density (rounded Density × 160), and setting it rewrites Density, so 480 gives a Density
        /// of 3.
        /// </summary>
        public int DensityDpi
        {
            get => (int)Math.Round(Density * 160);
            set => Density = value / 160f;
        }

        /// <summary>
        /// Android's Xdpi and Ydpi report the screen's physical pixels per inch; here both are
        /// Density × 160, so TypedValue's pt, in and mm conversions follow Density too.
        /// </summary>
        public float Xdpi => Density * 160;

        public float Ydpi => Density * 160;

        public void SetTo(DisplayMetrics other)
        {
            WidthPixels = other.WidthPixels;
            HeightPixels = other.HeightPixels;
            Density = other.Density;
            ScaledDensity = other.ScaledDensity;
        }
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Px: return value;
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return 0;
            }
        }
    }

    /// <summary>The XML attributes of one layout element, as the inflater read them.</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }

        string PositionDescription { get; }

        string IdAttribute { get; }

        string ClassAttribute { get; }

        int StyleAttribute { get; }

        /// <summary>The attribute's local name (no prefix).</summary>
        string GetAttributeName(int index);

        string GetAttributeNamespace(int index);

        string GetAttributeValue(int index);

        /// <summary>The value of an attribute by namespace URI and local name; a null namespace matches any.</summary>
        string GetAttributeValue(string namespaceUri, string name);

        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);

        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);

        float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);

        /// <summary>The id a "@type/name" value stands for, by the app's Resource class.</summary>
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
    }

    public class AndroidRuntimeException : Java.Lang.RuntimeException
    {
        public AndroidRuntimeException(string message) : base(message)
        {
        }
    }

    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    public static class Log
    {
        private const int Capacity = 2000;
        private static readonly object Gate = new object();
        private static readonly List<string> Lines = new List<string>();

        /// <summary>Where log lines are echoed (logcat); none unless the host sets one.</summary>
        public static TextWriter Output { get; set; }

        /// <summary>The last lines logged, oldest first ("I/tag: message").</summary>
        public static IReadOnlyList<string> Entries
        {
            get
            {
                lock (Gate)
                {
                    return Lines.ToArray();
                }
            }
        }

        public static int WriteLine(LogPriority priority, string tag, string msg)
        {
            var line = $"{"  VDIWEA"[(int)priority]}/{tag}: {msg}";
            lock (Gate)
            {
                Lines.Add(line);
                if (Lines.Count > Capacity)
                {
                    Lines.RemoveAt(0);
                }

                Output?.WriteLine(line);
            }

            return line.Length;
        }

        public static int Verbose(string tag, string msg) => WriteLine(LogPriority.Verbose, tag, msg);

        public static int Debug(string tag, string msg) => WriteLine(LogPriority.Debug, tag, msg);

        public static int Info(string tag, string msg) => WriteLine(LogPriority.Info, tag, msg);

        public static int Warn(string tag, string msg) => WriteLine(LogPriority.Warn, tag, msg);

        public static int Error(string tag, string msg) => WriteLine(LogPriority.Error, tag, msg);

        public static int Verbose(string tag, string format, params object[] args) => Verbose(tag, string.Format(format, args));

        public static int Debug(string tag, string format, params object[] args) => Debug(tag, string.Format(format, args));

        public static int Info(string tag, string format, params object[] args) => Info(tag, string.Format(format, args));

        public static int Warn(string tag, string format, params object[] args) => Warn(tag, string.Format(format, args));

        public static int Error(string tag, string format, params object[] args) => Error(tag, string.Format(format, args));
    }
}
