// Stand-in for MvvmCross's IMvxBundle (written from this app's calls): string values by key, for
// saved view model state and presentation values.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }
}
