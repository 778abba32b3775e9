// Stand-in for MvvmCross's platform-neutral setup (written from this app's calls): registers the
// core services in a fresh IoC provider, then makes the application and the view presenter. A
// platform setup derives from it and supplies the application, the presenter and its own services.
using System;
using System.IO;
using MvvmCross.Base;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Network.Reachability;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Core
{
    public abstract class MvxSetup
    {
        /// <summary>
        /// A fresh IoC provider with the log, the main-thread dispatcher, the messenger, the
        /// navigation service, the file store and reachability.
        /// </summary>
        public virtual void InitializePrimary()
        {
            var ioCProvider = MvxIoCProvider.Initialize();
            var logProvider = CreateLogProvider();
            ioCProvider.RegisterSingleton<IMvxLogProvider>(logProvider);
            ioCProvider.RegisterSingleton<IMvxLog>(logProvider.GetLogFor("Mvx"));
            ioCProvider.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(CreateMainThreadDispatcher());
            ioCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            ioCProvider.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService(ioCProvider));
            var fileStore = new MvxIoFileStore(GetFileStoreBasePath());
            ioCProvider.RegisterSingleton<IMvxFileStore>(fileStore);
            ioCProvider.RegisterSingleton<IMvxFileStoreAsync>(fileStore);
            ioCProvider.RegisterSingleton<IMvxReachability>(new MvxReachability());
        }

        /// <summary>
        /// Makes and registers the application (whose constructor may resolve the services above),
        /// initialises it, then makes and registers the view presenter.
        /// </summary>
        public virtual void InitializeSecondary()
        {
            var ioCProvider = Mvx.IoCProvider;
            var application = CreateApp();
            ioCProvider.RegisterSingleton<IMvxApplication>(application);
            application.Initialize();
            ioCProvider.RegisterSingleton<IMvxViewPresenter>(CreateViewPresenter());
        }

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewPresenter CreateViewPresenter();

        protected virtual IMvxLogProvider CreateLogProvider()
        {
            return new MvxConsoleLogProvider();
        }

        /// <summary>
        /// Runs inline; a platform with a main loop returns its own.
        /// </summary>
        protected virtual IMvxMainThreadAsyncDispatcher CreateMainThreadDispatcher()
        {
            return MvxMainThreadDispatcher.Inline;
        }

        /// <summary>
        /// The folder the file store is rooted at: a folder named after the app under the user's
        /// local application data.
        /// </summary>
        protected virtual string GetFileStoreBasePath()
        {
            var localData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (string.IsNullOrEmpty(localData))
            {
                localData = Path.GetTempPath();
            }

            return Path.Combine(localData, AppDomain.CurrentDomain.FriendlyName);
        }
    }
}
