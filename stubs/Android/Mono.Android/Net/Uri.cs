// Stand-in for Android's android.net.Uri: a parsed URI string (file:, content:, http: ...).
using System;

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object, Android.OS.IParcelable
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        /// <summary>
        /// A null string throws ArgumentNullException here, while Android's Uri.parse throws
        /// NullPointerException.
        /// </summary>
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new ArgumentNullException(nameof(uriString)));

        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);

        public string Scheme
        {
            get
            {
                var colon = _text.IndexOf(':');
                return colon > 0 ? _text.Substring(0, colon) : null;
            }
        }

        public string Authority => System.Uri.TryCreate(_text, UriKind.Absolute, out var uri) ? uri.Authority : null;

        public string Path => System.Uri.TryCreate(_text, UriKind.Absolute, out var uri) ? System.Uri.UnescapeDataString(uri.AbsolutePath) : _text;

        public string LastPathSegment
        {
            get
            {
                var path = Path?.TrimEnd('/');
                return string.IsNullOrEmpty(path) ? null : path.Substring(path.LastIndexOf('/') + 1);
            }
        }

        public override string ToString() => _text;

        public override bool Equals(object obj) => obj is Uri other && other._text == _text;

        public override int GetHashCode() => _text.GetHashCode();
    }
}
