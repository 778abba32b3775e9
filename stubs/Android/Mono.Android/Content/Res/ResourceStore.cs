// Part of the Android stand-in (not an Android type): finds the app's resources. Convention:
// - the app's generated Resource class is named by [assembly: Android.Runtime.ResourceDesigner("Ns.Resource",
//   IsApplication = true)] (else: a type named Resource with a nested Layout class in an assembly that embeds
//   "Resources/..." files); its nested classes (Layout, Id, String, Color, Dimension, Drawable, Integer, Boolean,
//   Xml, Style) map resource names to ids, by reflection;
// - the files are that assembly's embedded resources named "Resources/<folder>/<file>" (LogicalName
//   "Resources/%(RecursiveDir)%(Filename)%(Extension)"): layout/<Name>.xml (name matched ignoring case),
//   values/*.xml (<string>, <color>, <dimen>, <integer>, <bool>, <style>), drawable/<name>.png|jpg|xml;
// - an optional embedded "AndroidManifest.xml" gives the package name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    internal static class ResourceStore
    {
        private static readonly object Gate = new object();
        private static readonly Dictionary<string, string> ClassToType = new Dictionary<string, string>(StringComparer.Ordinal)
        {
            ["Layout"] = "layout", ["Id"] = "id", ["String"] = "string", ["Color"] = "color", ["Dimension"] = "dimen",
            ["Drawable"] = "drawable", ["Integer"] = "integer", ["Boolean"] = "bool", ["Xml"] = "xml", ["Style"] = "style",
            ["Attribute"] = "attr", ["Array"] = "array", ["Mipmap"] = "mipmap", ["Font"] = "font", ["Animation"] = "anim",
            ["Animator"] = "animator", ["Interpolator"] = "interpolator", ["Raw"] = "raw", ["Menu"] = "menu", ["Plurals"] = "plurals",
        };

        private static int s_assemblyCount = -1;
        private static List<Source> s_sources = new List<Source>();
        private static readonly Dictionary<string, int> MadeUpIds = new Dictionary<string, int>();
        private static int s_lastMadeUpId = 0x7e000000;

        /// <summary>Ids of the platform's own resources that the app asks for by name ("android" package).</summary>
        private static readonly Dictionary<string, (int Id, string Value)> SystemResources = new Dictionary<string, (int, string)>
        {
            // These are fixed values for every display, whereas a device reports its own status
            // and navigation bar heights.
            ["dimen/status_bar_height"] = (17104919, "24dp"),
            ["dimen/navigation_bar_height"] = (17104920, "48dp"),
        };

        private sealed class Source
        {
            public Assembly Assembly;
            public readonly Dictionary<string, Dictionary<string, int>> Ids = new Dictionary<string, Dictionary<string, int>>();
            public readonly Dictionary<string, Dictionary<int, string>> Names = new Dictionary<string, Dictionary<int, string>>();
            // folder -> lower-case file name without extension -> manifest resource name
            public readonly Dictionary<string, Dictionary<string, string>> Files = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, Dictionary<string, string>> Values;
            public XDocument Manifest;
            public bool ManifestRead;
        }

        private static List<Source> Sources
        {
            get
            {
                lock (Gate)
                {
                    var count = AppDomain.CurrentDomain.GetAssemblies().Length;
                    if (count != s_assemblyCount)
                    {
                        s_assemblyCount = count;
                        s_sources = Discover();
                    }

                    return s_sources;
                }
            }
        }

        private static List<Source> Discover()
        {
            var found = new List<Source>();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic)
                {
                    continue;
                }

                Type resourceType = null;
                var designer = assembly.GetCustomAttribute<Runtime.ResourceDesignerAttribute>();
                if (designer != null)
                {
                    resourceType = assembly.GetType(designer.FullName);
                }
                else if (assembly.GetManifestResourceNames().Any(IsResourceFile))
                {
                    try
                    {
                        resourceType = assembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
                    }
                    catch (ReflectionTypeLoadException)
                    {
                    }
                }

                if (resourceType != null)
                {
                    found.Add(Read(assembly, resourceType));
                }
            }

            return found;
        }

        private static bool IsResourceFile(string manifestName) => manifestName.Replace('\\', '/').StartsWith("Resources/", StringComparison.OrdinalIgnoreCase);

        private static Source Read(Assembly assembly, Type resourceType)
        {
            var source = new Source { Assembly = assembly };
            foreach (var nested in resourceType.GetNestedTypes(BindingFlags.Public))
            {
                if (!ClassToType.TryGetValue(nested.Name, out var type))
                {
                    continue;
                }

                var ids = new Dictionary<string, int>(StringComparer.Ordinal);
                var names = new Dictionary<int, string>();
                foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (field.FieldType != typeof(int))
                    {
                        continue;
                    }

                    var id = (int)(field.IsLiteral ? field.GetRawConstantValue() : field.GetValue(null));
                    ids[field.Name] = id;
                    if (!names.ContainsKey(id))
                    {
                        names[id] = field.Name;
                    }
                }

                source.Ids[type] = ids;
                source.Names[type] = names;
            }

            foreach (var manifestName in assembly.GetManifestResourceNames())
            {
                var path = manifestName.Replace('\\', '/');
                if (!IsResourceFile(path))
                {
                    continue;
                }

                var parts = path.Split('/');
                if (parts.Length < 3)
                {
                    continue;
                }

                var folder = parts[1];
                var file = parts[parts.Length - 1];
                var name = file.EndsWith(".9.png", StringComparison.OrdinalIgnoreCase) ? file.Substring(0, file.Length - 6) : Path.GetFileNameWithoutExtension(file);
                if (!source.Files.TryGetValue(folder, out var files))
                {
                    source.Files[folder] = files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                }

                if (folder.StartsWith("values", StringComparison.OrdinalIgnoreCase))
                {
                    name = file;
                }

                files[name] = manifestName;
            }

            return source;
        }

        /// <summary>The id of a resource by type ("layout", "id", "string" ...) and name, or 0.</summary>
        public static int GetId(string type, string name)
        {
            foreach (var source in Sources)
            {
                if (source.Ids.TryGetValue(type, out var ids) && ids.TryGetValue(name, out var id))
                {
                    return id;
                }
            }

            return 0;
        }

        /// <summary>An id for an "@+id/name" the Resource class lacks: unique, but no code knows it.</summary>
        public static int GetOrMakeId(string name)
        {
            var id = GetId("id", name);
            if (id != 0)
            {
                return id;
            }

            lock (Gate)
            {
                if (!MadeUpIds.TryGetValue(name, out id))
                {
                    // Made-up ids start at 0x7e000001, and a name keeps its id for the life of the
                    // process. Aapt instead gives every @+id a field in the Resource class.
                    MadeUpIds[name] = id = ++s_lastMadeUpId;
                }

                return id;
            }
        }

        /// <summary>The name of a resource id within a type, or null.</summary>
        public static string GetName(string type, int id)
        {
            foreach (var source in Sources)
            {
                if (source.Names.TryGetValue(type, out var names) && names.TryGetValue(id, out var name))
                {
                    return name;
                }
            }

            return null;
        }

        /// <summary>The type and name of any resource id, or null.</summary>
        public static (string Type, string Name)? Find(int id)
        {
            foreach (var source in Sources)
            {
                foreach (var pair in source.Names)
                {
                    if (pair.Value.TryGetValue(id, out var name))
                    {
                        return (pair.Key, name);
                    }
                }
            }

            foreach (var pair in SystemResources)
            {
                if (pair.Value.Id == id)
                {
                    var slash = pair.Key.IndexOf('/');
                    return (pair.Key.Substring(0, slash), pair.Key.Substring(slash + 1));
                }
            }

            return null;
        }

        /// <summary>
        /// Any platform resource but the two listed gives 0 here, where Android has an id for each
        /// one.
        /// </summary>
        public static int GetSystemId(string type, string name) => SystemResources.TryGetValue(type + "/" + name, out var entry) ? entry.Id : 0;

        /// <summary>Opens the file of a resource ("layout", "GetStartedView"); the plain folder wins over qualified ones.</summary>
        public static Stream OpenFile(string type, string name, params string[] extensions)
        {
            foreach (var source in Sources)
            {
                var folders = source.Files.Keys
                    .Where(f => f.Equals(type, StringComparison.OrdinalIgnoreCase) || f.StartsWith(type + "-", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f.Length);
                // The shortest folder name comes first, so the plain folder always beats qualified
                // ones such as layout-land, unlike Android, which picks the folder that best fits
                // the device's configuration. Qualified folders of equal length follow the
                // dictionary's enumeration order.
                foreach (var folder in folders)
                {
                    if (source.Files[folder].TryGetValue(name, out var manifestName)
                        && (extensions.Length == 0 || extensions.Any(e => manifestName.EndsWith(e, StringComparison.OrdinalIgnoreCase))))
                    {
                        return source.Assembly.GetManifestResourceStream(manifestName);
                    }
                }
            }

            return null;
        }

        public static XDocument LoadLayout(string name)
        {
            using (var stream = OpenFile("layout", name, ".xml", ".axml"))
            {
                return stream == null ? null : XDocument.Load(stream, LoadOptions.SetLineInfo);
            }
        }

        /// <summary>The raw text of a value resource ("string", "color", "dimen", "integer", "bool", "style"), references
        /// (@color/x) resolved; null when no values file declares it.</summary>
        public static string GetValue(string type, string name)
        {
            if (SystemResources.TryGetValue(type + "/" + name, out var system))
            {
                return system.Value;
            }

            for (var depth = 0; depth < 10; depth++)
            {
                string value = null;
                foreach (var source in Sources)
                {
                    var values = LoadValues(source);
                    if (values.TryGetValue(type, out var ofType) && ofType.TryGetValue(name, out value))
                    {
                        break;
                    }
                }

                if (value == null || !value.StartsWith("@", StringComparison.Ordinal))
                {
                    return value;
                }

                var reference = ParseReference(value);
                if (reference == null)
                {
                    return value;
                }

                type = reference.Value.Type;
                name = reference.Value.Name;
            }

            return null;
        }

        /// <summary>Splits "@type/name", "@+id/name" or "@android:type/name".</summary>
        public static (string Type, string Name, bool System)? ParseReference(string value)
        {
            if (string.IsNullOrEmpty(value) || (value[0] != '@' && value[0] != '?'))
            {
                return null;
            }

            var text = value.Substring(1).TrimStart('+');
            var system = false;
            var colon = text.IndexOf(':');
            if (colon >= 0)
            {
                system = text.Substring(0, colon) == "android";
                text = text.Substring(colon + 1);
            }

            var slash = text.IndexOf('/');
            if (slash <= 0)
            {
                return null;
            }

            return (text.Substring(0, slash), text.Substring(slash + 1), system);
        }

        private static Dictionary<string, Dictionary<string, string>> LoadValues(Source source)
        {
            lock (Gate)
            {
                if (source.Values != null)
                {
                    return source.Values;
                }

                var values = new Dictionary<string, Dictionary<string, string>>();
                // Qualified folders (values-v21 ...) first, so the plain "values" folder wins.
                foreach (var folder in source.Files.Keys.Where(f => f.StartsWith("values", StringComparison.OrdinalIgnoreCase)).OrderByDescending(f => f.Length))
                {
                    foreach (var manifestName in source.Files[folder].Values)
                    {
                        if (!manifestName.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }

                        using (var stream = source.Assembly.GetManifestResourceStream(manifestName))
                        {
                            var document = XDocument.Load(stream);
                            foreach (var element in document.Root?.Elements() ?? Enumerable.Empty<XElement>())
                            {
                                var name = (string)element.Attribute("name");
                                if (name == null)
                                {
                                    continue;
                                }

                                var type = element.Name.LocalName;
                                if (type == "item")
                                {
                                    type = (string)element.Attribute("type") ?? "item";
                                }
                                else if (type == "declare-styleable")
                                {
                                    continue;
                                }

                                if (!values.TryGetValue(type, out var ofType))
                                {
                                    values[type] = ofType = new Dictionary<string, string>(StringComparer.Ordinal);
                                }

                                // Strings are unescaped, styles are flattened by StyleText and
                                // other values are trimmed. Plurals and arrays keep only their
                                // joined inner text, unlike Android, which keeps each item
                                // separately.
                                ofType[name] = type == "string" ? UnescapeString(element.Value)
                                    : type == "style" ? StyleText(element)
                                    : element.Value.Trim();
                            }
                        }
                    }
                }

                return source.Values = values;
            }
        }

        /// <summary>A style as "parent;item=value;...".</summary>
        private static string StyleText(XElement element)
        {
            // The android: prefix is dropped, so a platform attribute and an app attribute with
            // the same name can't be told apart, unlike on Android.
            var items = element.Elements("item").Select(i => ((string)i.Attribute("name") ?? string.Empty).Replace("android:", string.Empty) + "=" + i.Value.Trim());
            return string.Join(";", new[] { (string)element.Attribute("parent") ?? string.Empty }.Concat(items));
        }

        /// <summary>True for a theme that floats over the activity below (a dialog or translucent window), which then
        /// stays visible: by its name or parents naming a Dialog theme, or windowIsFloating / windowIsTranslucent.</summary>
        public static bool IsFloatingTheme(string theme)
        {
            for (var depth = 0; depth < 10 && !string.IsNullOrEmpty(theme); depth++)
            {
                var name = theme.StartsWith("@", StringComparison.Ordinal) ? ParseReference(theme)?.Name ?? theme : theme;
                // A theme whose own or parent's name contains Dialog counts as floating from its
                // name alone, unlike Android, which decides by the window attributes it resolves.
                if (name.IndexOf("Dialog", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }

                var style = GetValue("style", name);
                if (style == null)
                {
                    // A theme with no values entry ends the search as not floating, whatever its
                    // real attributes. For example, @android:style/Theme.Translucent gives false
                    // here unless the app declares a style of that name.
                    return false;
                }

                var parts = style.Split(';');
                if (parts.Skip(1).Any(p => p == "windowIsFloating=true" || p == "windowIsTranslucent=true"))
                {
                    return true;
                }

                // Without an explicit parent, the parent is the name up to its last dot, as aapt
                // does for app styles; for example, AppTheme.Popup goes on to AppTheme.
                theme = parts[0].Length > 0 ? parts[0] : name.Contains(".") ? name.Substring(0, name.LastIndexOf('.')) : null;
            }

            return false;
        }

        private static string UnescapeString(string text)
        {
            text = text.Trim();
            if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                text = text.Substring(1, text.Length - 2);
            }

            return text.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\@", "@").Replace("\\?", "?");
        }

        /// <summary>The app's manifest (embedded as "AndroidManifest.xml" or "Properties/AndroidManifest.xml"), or null.</summary>
        public static XDocument Manifest
        {
            get
            {
                foreach (var source in Sources)
                {
                    lock (Gate)
                    {
                        if (!source.ManifestRead)
                        {
                            source.ManifestRead = true;
                            var name = source.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.Replace('\\', '/').EndsWith("AndroidManifest.xml", StringComparison.OrdinalIgnoreCase));
                            if (name != null)
                            {
                                using (var stream = source.Assembly.GetManifestResourceStream(name))
                                {
                                    source.Manifest = XDocument.Load(stream);
                                }
                            }
                        }

                        if (source.Manifest != null)
                        {
                            return source.Manifest;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>The assembly that holds the app's resources (the first found), or null.</summary>
        public static Assembly AppAssembly => Sources.FirstOrDefault()?.Assembly;

        /// <summary>Reads a colour written as #RGB, #ARGB, #RRGGBB or #AARRGGBB.</summary>
        public static int ParseColor(string text)
        {
            if (string.IsNullOrEmpty(text) || text[0] != '#')
            {
                throw new Java.Lang.IllegalArgumentException("Unknown color: " + text);
            }

            var hex = text.Substring(1);
            if (hex.Length == 3 || hex.Length == 4)
            {
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            }

            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }

            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
            {
                throw new Java.Lang.IllegalArgumentException("Unknown color: " + text);
            }

            return unchecked((int)argb);
        }

        /// <summary>Reads a dimension ("16dp", "14sp", "2px", "1in" ...) into pixels of the given metrics.</summary>
        public static float ParseDimension(string text, Util.DisplayMetrics metrics)
        {
            text = text.Trim();
            var units = new[] { ("dip", Util.ComplexUnitType.Dip), ("dp", Util.ComplexUnitType.Dip), ("sp", Util.ComplexUnitType.Sp), ("px", Util.ComplexUnitType.Px), ("pt", Util.ComplexUnitType.Pt), ("in", Util.ComplexUnitType.In), ("mm", Util.ComplexUnitType.Mm) };
            foreach (var (suffix, unit) in units)
            {
                if (text.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    var number = float.Parse(text.Substring(0, text.Length - suffix.Length), CultureInfo.InvariantCulture);
                    return Util.TypedValue.ApplyDimension(unit, number, metrics);
                }
            }

            // A number with no known unit is read as plain pixels, where Android's resource
            // compiler rejects a dimension without a unit.
            return float.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
