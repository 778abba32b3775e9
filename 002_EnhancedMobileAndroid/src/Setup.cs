/*
 * Provides the MvvmCross Android setup: it creates the Application from this assembly and a
 * CustomViewPresenter built by the IoC container, then registers that presenter as the singleton
 * view presenter. The static constructor runs once before the type is first used and patches the
 * runtime's private file URI parser for the whole process.
 */
using System;
using Android.Content;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Forms;
using MvvmCross;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android;
using static Android.Util.ComplexUnitType;
using static Microsoft.AppCenter.Crashes.Crashes;

// ReSharper disable once CheckNamespace
namespace Enhanced.Mobile.Android
{
    public class Setup : MvxAndroidSetup
    {
        protected override IMvxApplication CreateApp()
        {
            return new Application(typeof(Setup).Assembly);
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            var fragmentTypeLookup = new FragmentTypeLookup();

            var customViewPresenter = Mvx.IoCProvider.IoCConstruct<CustomViewPresenter>(new { fragmentTypeLookup });
            // Registering this same instance means later resolutions of IMvxAndroidViewPresenter
            // return this presenter, not a fresh one.
            Mvx.IoCProvider.RegisterSingleton<IMvxAndroidViewPresenter>(customViewPresenter);
            return customViewPresenter;
        }

        static Setup()
        {
            // Set UriParser.FileUri as allowing unescaped characters
            // reference
            // https://stackoverflow.com/questions/13057935/uri-doesnt-allow-a-caret
            // runtime: https://github.com/mono/mono/blob/2fa158d3fadc1b4fa5f50cd9b9968f2ce39c2b2d/mcs/class/System/System/UriParser.cs
            var type = typeof(System.UriParser);
            // Both fields are private to the runtime, so each lookup is null-checked and the patch
            // is skipped silently when they are absent.
            var fileField = type.GetField("FileUri", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            if (fileField != null)
            {
                var file = (System.UriParser)fileField.GetValue(null);
                var mflags = type.GetField("m_Flags", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                if (mflags != null)
                {
                    var value = (int)mflags.GetValue(file);
                    // The OR keeps the parser's existing flag bits and sets only this one.
                    value |= 0x20;
                    mflags.SetValue(file, value);
                }
            }
        }
    }
}
