// Stand-in for MvvmCross's RegisterSetupType (written from this app's calls): names the app's Setup class,
// which the Android setup singleton makes when setup first runs.
using System;

namespace MvvmCross.Core
{
    public static class MvxSetupExtensions
    {
        internal static Type RegisteredSetupType { get; private set; }

        /// <summary>
        /// Called by the app's first activity (or application) before setup runs; the last type registered
        /// wins.
        /// </summary>
        public static void RegisterSetupType<TMvxSetup>(this object platformApplication)
            where TMvxSetup : MvxSetup, new()
        {
            RegisteredSetupType = typeof(TMvxSetup);
        }
    }
}
