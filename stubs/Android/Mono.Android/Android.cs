// Stand-in for Mono.Android's Android.Resource (the platform's own resource ids that the app names) and
// Android.Manifest.Permission (permission names).
namespace Android
{
    public sealed class Resource
    {
        /// <summary>
        /// The stub defines only these four attribute ids, whereas Mono.Android's
        /// Android.Resource.Attribute holds an id for every platform attribute.
        /// </summary>
        public sealed class Attribute
        {
            public const int ProgressBarStyle = 16842871;
            public const int ProgressBarStyleHorizontal = 16842872;
            public const int ProgressBarStyleSmall = 16842873;
            public const int ProgressBarStyleLarge = 16842874;
        }

        public sealed class Id
        {
            public const int Content = 16908290;
            public const int Title = 16908310;
        }
    }

    public sealed class Manifest
    {
        public sealed class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Internet = "android.permission.INTERNET";
            public const string AccessNetworkState = "android.permission.ACCESS_NETWORK_STATE";
            public const string Camera = "android.permission.CAMERA";
        }
    }
}
