// Stand-in for Android's drawables: a plain Drawable (a resource's name and id), ColorDrawable, BitmapDrawable
// and Icon (a resource icon for shortcuts).
using Android.Content;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>The resource it was loaded from, when any.</summary>
        public int ResourceId { get; internal set; }

        public string ResourceName { get; internal set; }

        public int Alpha { get; set; } = 255;

        public virtual int IntrinsicWidth => -1;

        public virtual int IntrinsicHeight => -1;

        public override string ToString() => ResourceName != null ? GetType().Name + "(" + ResourceName + ")" : base.ToString();
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable()
        {
        }

        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }

        public override string ToString() => "ColorDrawable(" + Color + ")";
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Resources res, Bitmap bitmap)
        {
            // res is ignored, so no density scaling is applied, whereas Android uses it to set the
            // bitmap's target density.
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }

        public override int IntrinsicWidth => Bitmap?.Width ?? -1;

        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
    }

    public sealed class Icon : Java.Lang.Object
    {
        private Icon(int resId)
        {
            ResId = resId;
        }

        public int ResId { get; }

        public static Icon CreateWithResource(Context context, int resId) => new Icon(resId);
    }
}
