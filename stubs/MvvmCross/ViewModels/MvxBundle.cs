// Stand-in for MvvmCross's MvxBundle (written from this app's calls).
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public class MvxBundle : IMvxBundle
    {
        /// <summary>
        /// Copies <paramref name="data"/>; null gives an empty bundle.
        /// </summary>
        public MvxBundle(IDictionary<string, string> data = null)
        {
            Data = data == null ? new Dictionary<string, string>() : new Dictionary<string, string>(data);
        }

        public IDictionary<string, string> Data { get; }
    }
}
