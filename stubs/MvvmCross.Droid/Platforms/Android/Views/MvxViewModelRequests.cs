// Stand-in for MvvmCross's hand-over of a view model to the view that shows it (written from this app's
// calls): the presenter keeps the request under a key that travels in the activity's intent (or the
// fragment's arguments); the view takes it back when it is created and gets the view model instance of the
// request, or one built through IoC when the view was started without a request.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Views
{
    public static class MvxViewModelRequests
    {
        /// <summary>
        /// The intent extra (or argument) holding the key of the request.
        /// </summary>
        public const string ExtraKey = "MvxViewModelRequestKey";

        private static readonly ConcurrentDictionary<string, MvxViewModelRequest> Pending =
            new ConcurrentDictionary<string, MvxViewModelRequest>();

        private static long s_lastKey;

        /// <summary>
        /// Keeps <paramref name="request"/> until a view takes it; returns its key.
        /// </summary>
        public static string Keep(MvxViewModelRequest request)
        {
            var key = Interlocked.Increment(ref s_lastKey).ToString(System.Globalization.CultureInfo.InvariantCulture);
            Pending[key] = request;
            return key;
        }

        public static MvxViewModelRequest Take(string key)
        {
            return key != null && Pending.TryRemove(key, out var request) ? request : null;
        }

        /// <summary>
        /// The view model of a request: its instance, or a new one (built through IoC, then Prepare and
        /// Initialize).
        /// </summary>
        public static IMvxViewModel Load(MvxViewModelRequest request)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest)
            {
                return instanceRequest.ViewModelInstance;
            }

            if (request?.ViewModelType == null)
            {
                return null;
            }

            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            viewModel.Prepare();
            try
            {
                viewModel.InitializeTask = viewModel.Initialize();
            }
            catch (Exception exception)
            {
                viewModel.InitializeTask = Task.FromException(exception);
            }

            return viewModel;
        }

        /// <summary>
        /// The view model of a view created with <paramref name="arguments"/> (an intent's extras or a
        /// fragment's arguments): the one of the request they name, else a new one of the view's view model
        /// type, else null.
        /// </summary>
        internal static IMvxViewModel LoadFor(IMvxAndroidView view, BaseBundle arguments)
        {
            var request = Take(arguments?.GetString(ExtraKey));
            if (request != null)
            {
                return Load(request);
            }

            var viewModelType = ViewModelTypeOf(view.GetType());
            return viewModelType == null || viewModelType.IsAbstract ? null : Load(new MvxViewModelRequest(viewModelType));
        }

        /// <summary>
        /// The view model type a view type declares through IMvxAndroidView&lt;T&gt;.
        /// </summary>
        public static Type ViewModelTypeOf(Type viewType)
        {
            return viewType.GetInterfaces()
                           .Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxAndroidView<>))
                           .Select(i => i.GetGenericArguments()[0])
                           .OrderByDescending(t => Depth(t))
                           .FirstOrDefault();
        }

        private static int Depth(Type type)
        {
            var depth = 0;
            for (var t = type; t != null; t = t.BaseType)
            {
                depth++;
            }

            return depth;
        }
    }
}
