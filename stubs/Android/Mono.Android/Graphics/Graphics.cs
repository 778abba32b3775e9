// Stand-in for Android's graphics types the app uses: Color (ARGB), Typeface (family and style), Bitmap
// (a decoded image's size) and BitmapFactory (reads the width and height of PNG, JPEG, GIF and BMP files),
// Point and Rect.
using System;
using System.Collections.Concurrent;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = unchecked((int)(((uint)(a & 0xFF) << 24) | ((uint)(r & 0xFF) << 16) | ((uint)(g & 0xFF) << 8) | (uint)(b & 0xFF)));
        }

        public Color(byte r, byte g, byte b, byte a) : this((int)r, g, b, a)
        {
        }

        public byte A => (byte)((uint)_argb >> 24);

        public byte R => (byte)(_argb >> 16);

        public byte G => (byte)(_argb >> 8);

        public byte B => (byte)_argb;

        public int ToArgb() => _argb;

        public static explicit operator int(Color color) => color._argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color DarkGray => new Color(unchecked((int)0xFF444444));
        public static Color LightGray => new Color(unchecked((int)0xFFCCCCCC));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF00FF00));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Transparent => new Color(0);

        public static Color ParseColor(string colorString) => new Color(ResourceStore.ParseColor(colorString));

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public bool Equals(Color other) => other._argb == _argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => _argb;

        public static bool operator ==(Color left, Color right) => left._argb == right._argb;

        public static bool operator !=(Color left, Color right) => left._argb != right._argb;

        public override string ToString() => "#" + ((uint)_argb).ToString("X8");
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public sealed class Typeface : Java.Lang.Object
    {
        private static readonly ConcurrentDictionary<(string, TypefaceStyle), Typeface> Cache = new ConcurrentDictionary<(string, TypefaceStyle), Typeface>();

        private Typeface(string familyName, TypefaceStyle style)
        {
            FamilyName = familyName;
            Style = style;
        }

        public static Typeface Default => Create("sans-serif", TypefaceStyle.Normal);

        public static Typeface DefaultBold => Create("sans-serif", TypefaceStyle.Bold);

        public static Typeface SansSerif => Default;

        public static Typeface Monospace => Create("monospace", TypefaceStyle.Normal);

        public string FamilyName { get; }

        public TypefaceStyle Style { get; }

        public bool IsBold => (Style & TypefaceStyle.Bold) != 0;

        public bool IsItalic => (Style & TypefaceStyle.Italic) != 0;

        public static Typeface Create(string familyName, TypefaceStyle style) => Cache.GetOrAdd((familyName ?? "sans-serif", style), k => new Typeface(k.Item1, k.Item2));

        public static Typeface Create(Typeface family, TypefaceStyle style) => Create(family?.FamilyName, style);

        /// <summary>A typeface from a font file in the app's assets; the family is named after the file (no glyphs are read).</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path) => Create(Path.GetFileNameWithoutExtension(path), TypefaceStyle.Normal);

        /// <summary>
        /// The file is never opened, so a missing font still yields a typeface, whereas Android
        /// throws when the font cannot be loaded.
        /// </summary>
        public static Typeface CreateFromFile(string path) => Create(Path.GetFileNameWithoutExtension(path), TypefaceStyle.Normal);

        public override string ToString() => $"Typeface({FamilyName}, {Style})";
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsRecycled { get; private set; }

        public void Recycle() => IsRecycled = true;

        /// <summary>
        /// src and filter are not used, and the result is a new bitmap that only has the requested
        /// size, while Android draws a scaled copy of the source pixels.
        /// </summary>
        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(dstWidth, dstHeight);

        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(width, height);

        public override string ToString() => $"Bitmap({Width}x{Height})";

        public sealed class Config : Java.Lang.Object
        {
            private Config()
            {
            }

            public static Config Argb8888 { get; } = new Config();

            public static Config Rgb565 { get; } = new Config();
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }

            public int OutWidth { get; set; }

            public int OutHeight { get; set; }

            public string OutMimeType { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);

        /// <summary>Null when the file is missing or not an image, as Android answers.</summary>
        public static Bitmap DecodeFile(string pathName, Options opts)
        {
            if (!File.Exists(pathName))
            {
                return null;
            }

            using (var stream = File.OpenRead(pathName))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeResource(Resources res, int id) => DecodeResource(res, id, null);

        /// <summary>Reads Resources/drawable*/&lt;name&gt;.png|jpg of the app; null when there is no such image.</summary>
        public static Bitmap DecodeResource(Resources res, int id, Options opts)
        {
            // An unknown id throws here, while Android catches the failure inside DecodeResource
            // and returns null. res is also not used for density scaling as it is on Android.
            var found = ResourceStore.Find(id);
            if (found == null)
            {
                throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            }

            using (var stream = ResourceStore.OpenFile(found.Value.Type, found.Value.Name, ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp"))
            {
                return stream == null ? null : DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) => DecodeByteArray(data, offset, length, null);

        public static Bitmap DecodeByteArray(byte[] data, int offset, int length, Options opts)
        {
            using (var stream = new MemoryStream(data, offset, length))
            {
                return DecodeStream(stream, null, opts);
            }
        }

        public static Bitmap DecodeStream(Stream stream) => DecodeStream(stream, null, null);

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            // Only up to the first 64 KB are read, and only the image size is taken from them. No
            // pixels are decoded, unlike Android.
            var header = new byte[64 * 1024];
            var read = 0;
            int count;
            while (read < header.Length && (count = stream.Read(header, read, header.Length - read)) > 0)
            {
                read += count;
            }

            if (!ReadSize(header, read, out var width, out var height, out var mime))
            {
                if (opts != null)
                {
                    opts.OutWidth = -1;
                    opts.OutHeight = -1;
                }

                return null;
            }

            var sample = opts == null || opts.InSampleSize <= 1 ? 1 : HighestPowerOfTwo(opts.InSampleSize);
            if (opts != null)
            {
                opts.OutWidth = width / sample;
                opts.OutHeight = height / sample;
                opts.OutMimeType = mime;
                if (opts.InJustDecodeBounds)
                {
                    return null;
                }
            }

            return new Bitmap(Math.Max(1, width / sample), Math.Max(1, height / sample));
        }

        private static int HighestPowerOfTwo(int value)
        {
            var power = 1;
            while (power * 2 <= value)
            {
                power *= 2;
            }

            return power;
        }

        private static bool ReadSize(byte[] data, int length, out int width, out int height, out string mime)
        {
            width = height = 0;
            mime = null;
            if (length >= 24 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = BigEndian(data, 16);
                height = BigEndian(data, 20);
                mime = "image/png";
                return true;
            }

            if (length >= 10 && data[0] == (byte)'G' && data[1] == (byte)'I' && data[2] == (byte)'F')
            {
                width = data[6] | (data[7] << 8);
                height = data[8] | (data[9] << 8);
                mime = "image/gif";
                return true;
            }

            if (length >= 26 && data[0] == (byte)'B' && data[1] == (byte)'M')
            {
                width = BitConverter.ToInt32(data, 18);
                height = Math.Abs(BitConverter.ToInt32(data, 22));
                mime = "image/bmp";
                return true;
            }

            if (length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                var index = 2;
                while (index + 9 < length)
                {
                    if (data[index] != 0xFF)
                    {
                        index++;
                        continue;
                    }

                    var marker = data[index + 1];
                    var segment = (data[index + 2] << 8) | data[index + 3];
                    // Start-of-frame markers (C0-CF, except C4, C8 and CC) hold the image size.
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = (data[index + 5] << 8) | data[index + 6];
                        width = (data[index + 7] << 8) | data[index + 8];
                        mime = "image/jpeg";
                        return true;
                    }

                    index += 2 + segment;
                }
            }

            // WebP is not recognised, so a .webp file (which GetDrawable and DecodeResource look
            // for) decodes to null here, while Android decodes it.
            return false;
        }

        private static int BigEndian(byte[] data, int offset) => (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
    }

    public class Point : Java.Lang.Object
    {
        public Point()
        {
        }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; set; }

        public int Y { get; set; }
    }

    public class Rect : Java.Lang.Object
    {
        public Rect()
        {
        }

        public Rect(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right { get; set; }

        public int Bottom { get; set; }

        public int Width() => Right - Left;

        public int Height() => Bottom - Top;
    }
}
