using System;
using Android.Content;

namespace Enhanced.Mobile.Android.Infrastructure
{
    public static class ContextExtensions
    {
        /// <summary>
        /// Screens whose shorter side is under 600dp count as phones; tablets start at 600dp, so a
        /// 1080x1920 screen at density 2.625 (411dp wide) is a phone and a 1600x2560 one at density 2
        /// (800dp) is not.
        /// </summary>
        public static bool IsLessThanPhoneWidth(this Context context)
        {
            var metrics = context.Resources.DisplayMetrics;
            var shortestSideDp = Math.Min(metrics.WidthPixels, metrics.HeightPixels) / metrics.Density;

            return shortestSideDp < 600;
        }
    }
}
