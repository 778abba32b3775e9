// Stand-in for MvvmCross's Android setup (written from this app's calls): the platform setup an app's Setup
// derives from. On top of MvxSetup it keeps the application context, delivers main-thread work on Android's
// main loop, roots the file store in the app's files folder, follows the top activity, and makes the Android
// view presenter (IMvxAndroidViewPresenter) that shows the views of the setup's own assembly.
using System.Collections.Generic;
using System.Reflection;
using Android.App;
using Android.Content;
using MvvmCross.Base;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;

namespace MvvmCross.Platforms.Android.Core
{
    public abstract class MvxAndroidSetup : MvxSetup
    {
        protected Context ApplicationContext { get; private set; }

        public virtual void PlatformInitialize(Context applicationContext)
        {
            ApplicationContext = applicationContext;
            MvxAndroidViewTypes.Register();
            MvxAndroidCurrentTopActivity.Instance.Monitor(applicationContext as Application);
        }

        public override void InitializePrimary()
        {
            base.InitializePrimary();
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidCurrentTopActivity>(MvxAndroidCurrentTopActivity.Instance);
        }

        /// <summary>
        /// The presenter is registered both as IMvxViewPresenter and as IMvxAndroidViewPresenter.
        /// </summary>
        public override void InitializeSecondary()
        {
            base.InitializeSecondary();
            if (Mvx.IoCProvider.Resolve<IMvxViewPresenter>() is IMvxAndroidViewPresenter presenter
                && !Mvx.IoCProvider.CanResolve<IMvxAndroidViewPresenter>())
            {
                Mvx.IoCProvider.RegisterSingleton(presenter);
            }
        }

        /// <summary>
        /// The assemblies whose activities and fragments show view models: the app's Setup's own.
        /// </summary>
        public virtual IEnumerable<Assembly> GetViewAssemblies()
        {
            return new[] { GetType().Assembly };
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            return new MvxAndroidViewPresenter(GetViewAssemblies());
        }

        protected override IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher()
        {
            return new MvxAndroidMainThreadDispatcher();
        }

        protected override string GetFileStoreBasePath()
        {
            return ApplicationContext?.FilesDir?.AbsolutePath ?? base.GetFileStoreBasePath();
        }
    }
}
