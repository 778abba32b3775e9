using System.Collections.Generic;
using System.IO;
using MvvmCross.Plugin.File;
using Newtonsoft.Json;

namespace Enhanced.Mobile.Providers
{
    /// <summary>
    /// Named text values kept on the device in one JSON file of the app's file store (the app's
    /// own data folder). The file is read once; every change writes it again.
    /// </summary>
    internal sealed class JsonValueFile
    {
        private readonly object _gate = new object();
        private readonly string _path;
        private readonly Dictionary<string, string> _values;

        public JsonValueFile(IMvxFileStore fileStore, string fileName)
        {
            _path = fileStore.NativePath(fileName);
            _values = File.Exists(_path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_path)) ?? new Dictionary<string, string>()
                : new Dictionary<string, string>();
        }

        /// <summary>
        /// Null for a name never set.
        /// </summary>
        public string Get(string name)
        {
            lock (_gate)
            {
                return _values.TryGetValue(name, out var value) ? value : null;
            }
        }

        /// <summary>
        /// A null value removes the name.
        /// </summary>
        public void Set(string name, string value)
        {
            lock (_gate)
            {
                if (value == null)
                {
                    _values.Remove(name);
                }
                else
                {
                    _values[name] = value;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
            }
        }
    }
}
