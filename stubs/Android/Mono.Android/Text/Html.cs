// Stand-in for Android's Html.FromHtml: HTML turned into its plain text (tags dropped, line breaks kept,
// entities decoded); the styling spans are not kept.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence
    {
    }

    [Flags]
    public enum FromHtmlOptions
    {
        ModeLegacy = 0,
        ModeCompact = 63,
    }

    public sealed class SpannedString : Java.Lang.Object, ISpanned
    {
        private readonly string _text;

        public SpannedString(string text)
        {
            _text = text ?? string.Empty;
        }

        public char CharAt(int index) => _text[index];

        public int Length() => _text.Length;

        public override string ToString() => _text;
    }

    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>Block ends become line breaks (two in legacy mode, one in compact mode), &lt;br&gt; one.</summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            if (source == null)
            {
                return new SpannedString(string.Empty);
            }

            var blockBreak = flags == FromHtmlOptions.ModeLegacy ? "\n\n" : "\n";
            var text = Regex.Replace(source, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6]|ul|ol)\s*>", blockBreak, RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<li[^>]*>", "\n• ", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<(script|style)[^>]*>.*?</\1\s*>", string.Empty, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"<[^>]+>", string.Empty);
            text = WebUtility.HtmlDecode(text);
            text = Regex.Replace(text, @" *\n *", "\n");
            return new SpannedString(text.Trim(' ', '\n'));
        }
    }
}
