// Stand-in for MvvmCross's setup monitor (written from this app's calls): told when setup has
// finished.
using System.Threading.Tasks;

namespace MvvmCross.Core
{
    public interface IMvxSetupMonitor
    {
        Task InitializationComplete();
    }
}
