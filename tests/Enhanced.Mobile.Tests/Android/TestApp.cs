using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Enhanced.Mobile.Android;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    /// <summary>
    /// The app as Android's launcher starts it, on the Android stand-in, against the server
    /// stand-in hosted in this process on a free port of 127.0.0.1. One app per process: each
    /// start finishes what runs and launches SplashScreenActivity again.
    /// </summary>
    public static class TestApp
    {
        private static readonly Lazy<WebApplication> LazyServer = new Lazy<WebApplication>(() =>
        {
            AndroidDevice.DataDirectory = Path.Combine(Path.GetTempPath(), "enhanced-tests-" + Guid.NewGuid().ToString("N"));
            var server = ParentsApi.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().GetAwaiter().GetResult();
            System.Environment.SetEnvironmentVariable("ENHANCED_SERVER_URL", server.Urls.First() + "/");
            return server;
        });

        public static ParentsApi.Store Store => LazyServer.Value.Services.GetRequiredService<ParentsApi.Store>();

        public static Intent LauncherIntent() => new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);

        public static void Start(Intent intent = null)
        {
            _ = LazyServer.Value;
            // The test's thread plays Android's main thread: what the app awaits from a test's call
            // comes back on the main loop, as it does on a device, not on a pool thread.
            SynchronizationContext.SetSynchronizationContext(MainLoop.SynchronizationContext);
            // Bottom first, so that no activity below one that closes comes back and starts again.
            foreach (var activity in ActivityStack.Activities)
            {
                activity.Finish();
            }

            Assert.True(MainLoop.RunUntil(() => ActivityStack.Activities.Count == 0, TimeSpan.FromSeconds(10)), "the app did not close");
            // Lets the closed app's calls in flight finish before it starts again.
            MainLoop.RunFor(TimeSpan.FromSeconds(1));
            ActivityStack.Launch((intent ?? LauncherIntent()).SetClass(global::Android.App.Application.Context, typeof(SplashScreenActivity)));
        }

        /// <summary>Runs the main loop until find gives something, and gives it.</summary>
        public static T WaitFor<T>(Func<T> find, string what, int seconds = 30) where T : class
        {
            T found = null;
            Assert.True(MainLoop.RunUntil(() => (found = find()) != null, TimeSpan.FromSeconds(seconds)), "no " + what + " came up; on screen: " + Describe());
            return found;
        }

        /// <summary>Runs the main loop until the app's task has ended, and gives its result.</summary>
        public static T Await<T>(Task<T> task)
        {
            Assert.True(MainLoop.RunUntil(() => task.IsCompleted, TimeSpan.FromSeconds(30)), "the app's call did not end");
            return task.GetAwaiter().GetResult();
        }

        private static string Describe() =>
            string.Join(", ", ActivityStack.Activities.Select(a => a.GetType().Name)) + " / "
            + string.Join(", ", (ActivityStack.Top is FragmentActivity top ? Pages(top.SupportFragmentManager) : Enumerable.Empty<Page>())
                .Select(p => p.GetType().Name + " with " + p.BindingContext?.GetType().Name))
            + "\n" + string.Join("\n", global::Android.Util.Log.Entries.TakeLast(12));

        /// <summary>The element and every element under it.</summary>
        public static IEnumerable<Element> All(Element element) =>
            new[] { element }.Concat(((IElementController)element).LogicalChildren.SelectMany(All));

        /// <summary>The Forms page of the given type that the top activity shows, or null.</summary>
        public static TPage Shown<TPage>() where TPage : Page =>
            ActivityStack.Top is FragmentActivity activity
                ? Pages(activity.SupportFragmentManager).OfType<TPage>().LastOrDefault()
                : null;

        private static IEnumerable<Page> Pages(FragmentManager manager) =>
            manager.Fragments.Where(f => f.IsResumed).SelectMany(f =>
                (f is FormsPageFragment forms ? new[] { forms.Page } : Array.Empty<Page>()).Concat(Pages(f.ChildFragmentManager)));

        /// <summary>
        /// Plays the browser's part on the sign-in page: loads the gateway's form from the URL
        /// that the page's WebView holds, posts the parent's user name and password, and raises
        /// the WebView's Navigating with the address it was sent to. Gives the gateway's page when
        /// it did not redirect.
        /// </summary>
        public static string SignIn(Page signInPage, string userName, string password)
        {
            var browser = signInPage.FindByName<WebView>("Browser");
            var url = WaitFor(() => (browser.Source as UrlWebViewSource)?.Url, "sign-in address");
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            http.GetStringAsync(url).GetAwaiter().GetResult();
            var answer = http.PostAsync(url, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["logonIdentifier"] = userName,
                ["password"] = password,
            })).GetAwaiter().GetResult();
            if (answer.StatusCode != HttpStatusCode.Redirect)
            {
                return answer.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }

            var location = answer.Headers.Location.OriginalString;
            MainLoop.Post(() => browser.SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, browser.Source, location)));
            MainLoop.RunUntilIdle();
            return null;
        }
    }
}
