// Stand-in for MvvmCross's Mvx entry point (written from this app's calls): the process-wide IoC
// provider.
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// The provider set by MvxIoCProvider.Initialize; one is made on first use if setup has not
        /// run yet.
        /// </summary>
        public static IMvxIoCProvider IoCProvider => MvxIoCProvider.Current;
    }
}
