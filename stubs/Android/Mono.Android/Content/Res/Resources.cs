// Stand-in for Android's Resources, Configuration and AssetManager: answers from the app's values XML,
// drawables and assets (embedded in the app's assembly, found by its Resource class) and the stand-in
// device's display.
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public enum Orientation
    {
        Undefined = 0,
        Portrait = 1,
        Landscape = 2,
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;

        public int ScreenWidthDp { get; set; }

        public int ScreenHeightDp { get; set; }

        public int DensityDpi { get; set; }

        public float FontScale { get; set; } = 1f;
    }

    public class Resources : Java.Lang.Object
    {
        private static Resources s_system;

        internal Resources()
        {
        }

        /// <summary>The device's resources: its display metrics and configuration (a 1080 x 1920 phone, upright).</summary>
        public static Resources System => s_system ?? (s_system = CreateSystem());

        private static Resources CreateSystem()
        {
            var resources = new Resources();
            // The display and configuration are fixed at these values whatever the host, whereas
            // Android reports the running device's real display.
            resources.DisplayMetrics = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 2.625f, ScaledDensity = 2.625f };
            resources.Configuration = new Configuration
            {
                Orientation = Orientation.Portrait,
                ScreenWidthDp = 411,
                ScreenHeightDp = 731,
                DensityDpi = 420,
            };
            return resources;
        }

        public virtual DisplayMetrics DisplayMetrics { get; private set; }

        public virtual Configuration Configuration { get; private set; }

        public string GetString(int id)
        {
            var name = NameOf("string", id);
            return ResourceStore.GetValue("string", name) ?? throw NotFound(id);
        }

        public string GetString(int id, params Java.Lang.Object[] formatArgs)
        {
            var format = GetString(id);
            // Only %s and %d are handled, and %d is written with ToString. A placeholder with no
            // matching argument stays as it is. Java's String.format supports many more
            // conversions and throws MissingFormatArgumentException when an argument is missing.
            var index = 0;
            // Java's %s / %d / %1$s placeholders, in order or by position.
            var text = global::System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?[sd]", m =>
            {
                var position = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : index++;
                return position < formatArgs.Length ? formatArgs[position]?.ToString() : m.Value;
            });
            return text;
        }

        public int GetColor(int id)
        {
            var name = NameOf("color", id);
            var value = ResourceStore.GetValue("color", name) ?? throw NotFound(id);
            return ResourceStore.ParseColor(value);
        }

        public float GetDimension(int id)
        {
            var name = NameOf("dimen", id);
            var value = ResourceStore.GetValue("dimen", name) ?? throw NotFound(id);
            return ResourceStore.ParseDimension(value, DisplayMetrics);
        }

        /// <summary>The dimension rounded to whole pixels, at least 1 when it is not zero (as Android does).</summary>
        public int GetDimensionPixelSize(int id)
        {
            var size = GetDimension(id);
            // Negative sizes round toward zero here (−2.3 + 0.5 = −1.8, which gives −1), whereas
            // Android subtracts 0.5 from negative sizes and gives −2.
            var rounded = (int)(size + 0.5f);
            return rounded != 0 ? rounded : size == 0 ? 0 : size > 0 ? 1 : -1;
        }

        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public int GetInteger(int id)
        {
            var value = ResourceStore.GetValue("integer", NameOf("integer", id)) ?? throw NotFound(id);
            return int.Parse(value, global::System.Globalization.CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int id)
        {
            var value = ResourceStore.GetValue("bool", NameOf("bool", id)) ?? throw NotFound(id);
            return bool.Parse(value);
        }

        /// <summary>A drawable resource (its file is optional), or a colour resource as a ColorDrawable.</summary>
        public Drawable GetDrawable(int id)
        {
            var found = ResourceStore.Find(id);
            if (found?.Type == "color")
            {
                return new ColorDrawable(new Color(GetColor(id)));
            }

            if (found == null || (found.Value.Type != "drawable" && found.Value.Type != "mipmap"))
            {
                throw NotFound(id);
            }

            using (var stream = ResourceStore.OpenFile(found.Value.Type, found.Value.Name, ".png", ".jpg", ".jpeg", ".webp", ".gif"))
            {
                var bitmap = stream == null ? null : BitmapFactory.DecodeStream(stream);
                if (bitmap != null)
                {
                    return new BitmapDrawable(this, bitmap) { ResourceId = id, ResourceName = found.Value.Name };
                }
            }

            return new Drawable { ResourceId = id, ResourceName = found.Value.Name };
        }

        /// <summary>
        /// The theme is ignored, while Android resolves the drawable's theme attributes against it.
        /// </summary>
        public Drawable GetDrawable(int id, Java.Lang.Object theme) => GetDrawable(id);

        /// <summary>The id of a named resource; "android" answers for the few platform values the app reads. 0 when unknown.</summary>
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var reference = ResourceStore.ParseReference("@" + name);
            var type = reference?.Type ?? defType;
            var entry = reference?.Name ?? name;
            var system = reference?.System ?? false;
            var colon = name.IndexOf(':');
            if (colon > 0)
            {
                system = name.Substring(0, colon) == "android";
            }

            if (system || defPackage == "android")
            {
                return ResourceStore.GetSystemId(type, entry);
            }

            return ResourceStore.GetId(type, entry);
        }

        public string GetResourceEntryName(int id) => (ResourceStore.Find(id) ?? throw NotFound(id)).Name;

        public string GetResourceTypeName(int id) => (ResourceStore.Find(id) ?? throw NotFound(id)).Type;

        public string GetResourceName(int id)
        {
            var found = ResourceStore.Find(id) ?? throw NotFound(id);
            return $"{App.AndroidDevice.PackageName}:{found.Type}/{found.Name}";
        }

        private static string NameOf(string type, int id)
        {
            var name = ResourceStore.GetName(type, id);
            if (name != null)
            {
                return name;
            }

            var found = ResourceStore.Find(id);
            return found != null && found.Value.Type == type ? found.Value.Name : throw NotFound(id);
        }

        private static NotFoundException NotFound(int id) => new NotFoundException("Resource ID #0x" + id.ToString("x"));

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    /// <summary>The app's assets: embedded resources named "Assets/&lt;path&gt;".</summary>
    public class AssetManager : Java.Lang.Object
    {
        internal AssetManager()
        {
        }

        public Stream Open(string fileName)
        {
            var assembly = ResourceStore.AppAssembly;
            var manifestName = assembly?.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/').Equals("Assets/" + fileName, StringComparison.OrdinalIgnoreCase));
            if (manifestName == null)
            {
                throw new Java.IO.FileNotFoundException(fileName);
            }

            return assembly.GetManifestResourceStream(manifestName);
        }

        public string[] List(string path)
        {
            var prefix = string.IsNullOrEmpty(path) ? "Assets/" : "Assets/" + path.TrimEnd('/') + "/";
            return (ResourceStore.AppAssembly?.GetManifestResourceNames() ?? Array.Empty<string>())
                .Select(n => n.Replace('\\', '/'))
                .Where(n => n.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(n => n.Substring(prefix.Length).Split('/')[0])
                .Distinct()
                .ToArray();
        }
    }
}
