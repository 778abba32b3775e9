using System;
using System.Globalization;
using Android.Graphics;
using Enhanced.Mobile.ViewModels.Obvitro;
using MvvmCross.Converters;

namespace Enhanced.Mobile.Android.ValueConverters
{
    /// <summary>
    /// Decodes a cached image file (a file URI) or a drawable of the app into a bitmap no larger than
    /// its size needs: the image is read at the largest power-of-two reduction that keeps its longer
    /// side at least the size's length (Small 256, Medium 512, Large 1024, XLarge 2048 pixels). A
    /// 4000-pixel photo is read at an eighth (500 pixels) for Small and at half (2000) for XLarge. No
    /// URI, or a file that is missing or not an image, gives null.
    /// </summary>
    public sealed class UriToBitmapConverter : MvxValueConverter<Uri, Bitmap>
    {
        private readonly int _requiredLength;

        public UriToBitmapConverter(ImageViewModel.ConverterSize size)
        {
            _requiredLength = GetRequiredLength(size);
        }

        protected override Bitmap Convert(Uri value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            var path = value.LocalPath;
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeFile(path, options);

            options.InSampleSize = GetSampleSize(options.OutWidth, options.OutHeight);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeFile(path, options);
        }

        public Bitmap GetResourceBitmap(global::Android.Content.Res.Resources resources, int resourceId)
        {
            var options = new BitmapFactory.Options { InJustDecodeBounds = true };
            BitmapFactory.DecodeResource(resources, resourceId, options);

            options.InSampleSize = GetSampleSize(options.OutWidth, options.OutHeight);
            options.InJustDecodeBounds = false;
            return BitmapFactory.DecodeResource(resources, resourceId, options);
        }

        private int GetSampleSize(int width, int height)
        {
            var longerSide = Math.Max(width, height);
            var sampleSize = 1;
            while (longerSide / (sampleSize * 2) >= _requiredLength)
            {
                sampleSize *= 2;
            }

            return sampleSize;
        }

        private static int GetRequiredLength(ImageViewModel.ConverterSize size)
        {
            switch (size)
            {
                case ImageViewModel.ConverterSize.Small:
                    return 256;
                case ImageViewModel.ConverterSize.Medium:
                    return 512;
                case ImageViewModel.ConverterSize.Large:
                    return 1024;
                default:
                    return 2048;
            }
        }
    }
}
