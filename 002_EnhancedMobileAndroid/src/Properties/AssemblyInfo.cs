using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Attributes;
using Enhanced.Mobile.Forms.Services;

// The services of this assembly, registered by Application at start-up.
[assembly: RegisterSingleton(typeof(IFragmentTypeLookup), typeof(FragmentTypeLookup))]
[assembly: RegisterSingleton(typeof(ICookiesService), typeof(CookiesService))]

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Enhanced.Mobile.Tests")]
