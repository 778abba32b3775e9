// Stand-in for the support library's ContextCompat (colours, drawables and permissions of a context) and
// FileProvider (content URIs for app files; the files handed out are kept in GrantedFiles).
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id);

        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }

    public class FileProvider : ContentProvider
    {
        private static readonly List<(string Authority, Java.IO.File File)> Granted = new List<(string, Java.IO.File)>();

        /// <summary>Not an Android member: the files handed out as content URIs so far.</summary>
        public static IReadOnlyList<(string Authority, Java.IO.File File)> GrantedFiles => Granted.ToArray();

        /// <summary>content://&lt;authority&gt;/&lt;path&gt;; the authority must be the app's own ("&lt;package&gt;.…").</summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
        {
            if (authority == null || !authority.StartsWith(context.PackageName + ".", System.StringComparison.Ordinal))
            {
                throw new Java.Lang.IllegalArgumentException("Couldn't find meta-data for provider with authority " + authority);
            }

            Granted.Add((authority, file));
            var path = string.Join("/", System.Array.ConvertAll(file.AbsolutePath.TrimStart('/').Split('/'), System.Uri.EscapeDataString));
            return Android.Net.Uri.Parse("content://" + authority + "/" + path);
        }
    }
}

namespace Android.Content
{
    public abstract class ContentProvider : Java.Lang.Object
    {
    }
}
