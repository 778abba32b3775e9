// Stand-in for Android's simple widgets: TextView (text, formatted text, hint, colour, size, typeface), Button,
// EditText, ImageView (bitmap, drawable, resource, scale type), ProgressBar, CompoundButton / Switch / CheckBox
// (checked state raising CheckedChange), Space and Toast (kept in Toast.Shown).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    /// <summary>
    /// Widgets keep their state in plain properties, filled from XML attributes through
    /// LayoutAttributes, and nothing is drawn. Setters only store values, except text and
    /// checked-state changes, which raise events.
    /// </summary>
    public class TextView : View
    {
        private Java.Lang.ICharSequence _text = new Java.Lang.String(string.Empty);

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0)
        {
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            if (attrs == null)
            {
                return;
            }

            var text = LayoutAttributes.Text(attrs, "text");
            if (text != null)
            {
                Text = text;
            }

            Hint = LayoutAttributes.Text(attrs, "hint");
            var color = LayoutAttributes.Color(attrs, "textColor");
            if (color.HasValue)
            {
                CurrentTextColor = color.Value;
            }

            var size = LayoutAttributes.Get(attrs, "textSize");
            if (size != null)
            {
                TextSize = LayoutAttributes.Dimension(context, size);
            }

            Gravity = LayoutAttributes.Gravity(attrs, "gravity") ?? GravityFlags.NoGravity;
            if (LayoutAttributes.Get(attrs, "textStyle") is string style)
            {
                Typeface = Typeface.Create(Typeface.Default, style.Contains("bold") && style.Contains("italic") ? TypefaceStyle.BoldItalic : style.Contains("bold") ? TypefaceStyle.Bold : style.Contains("italic") ? TypefaceStyle.Italic : TypefaceStyle.Normal);
            }
        }

        public string Text
        {
            get => _text.ToString();
            set => SetText(value, BufferType.Normal);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _text;
            set
            {
                _text = value ?? new Java.Lang.String(string.Empty);
                TextChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler TextChanged;

        public void SetText(string text, BufferType type)
        {
            TextFormatted = new Java.Lang.String(text ?? string.Empty);
        }

        public void SetText(int resid) => Text = Resources.GetString(resid);

        public string Hint { get; set; }

        /// <summary>The text colour as ARGB; black until set.</summary>
        public int CurrentTextColor { get; private set; } = unchecked((int)0xFF000000);

        public void SetTextColor(Color color) => CurrentTextColor = color.ToArgb();

        /// <summary>Text size in pixels (14sp until set).</summary>
        public float TextSize { get; set; } = 14f * Content.Res.Resources.System.DisplayMetrics.ScaledDensity;

        /// <summary>
        /// The TextSize setter above takes pixels as given, whereas Android's setter reads the
        /// number as sp. This method converts from the given unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);

        public Typeface Typeface { get; set; } = Typeface.Default;

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = Typeface.Create(tf ?? Typeface.Default, style);
        }

        public GravityFlags Gravity { get; set; }

        public int MaxLines { get; set; } = int.MaxValue;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Focusable = true;
        }
    }

    public class ImageView : View
    {
        private ScaleType _scaleType = ScaleType.FitCenter;

        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var source = LayoutAttributes.ResourceId(attrs, "src", "drawable");
            if (source != 0)
            {
                SetImageResource(source);
            }
        }

        /// <summary>What the view shows; a bitmap is shown as a BitmapDrawable.</summary>
        public Drawable Drawable { get; private set; }

        public Bitmap Bitmap => (Drawable as BitmapDrawable)?.Bitmap;

        public void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Resources, bm);

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        public void SetImageResource(int resId) => Drawable = resId == 0 ? null : Resources.GetDrawable(resId);

        public void SetScaleType(ScaleType scaleType) => _scaleType = scaleType;

        public ScaleType GetScaleType() => _scaleType;

        public sealed class ScaleType : Java.Lang.Object
        {
            private readonly string _name;

            private ScaleType(string name)
            {
                _name = name;
            }

            public static ScaleType Center { get; } = new ScaleType("CENTER");
            public static ScaleType CenterCrop { get; } = new ScaleType("CENTER_CROP");
            public static ScaleType CenterInside { get; } = new ScaleType("CENTER_INSIDE");
            public static ScaleType FitCenter { get; } = new ScaleType("FIT_CENTER");
            public static ScaleType FitEnd { get; } = new ScaleType("FIT_END");
            public static ScaleType FitStart { get; } = new ScaleType("FIT_START");
            public static ScaleType FitXy { get; } = new ScaleType("FIT_XY");
            public static ScaleType Matrix { get; } = new ScaleType("MATRIX");

            public override string ToString() => _name;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Clickable = true;
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
        }

        /// <summary>
        /// Only indeterminate is read from XML; the max and progress attributes are ignored, unlike
        /// Android.
        /// </summary>
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Indeterminate = LayoutAttributes.Boolean(attrs, "indeterminate") ?? true;
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Indeterminate = LayoutAttributes.Boolean(attrs, "indeterminate") ?? defStyleAttr != Resource.Attribute.ProgressBarStyleHorizontal;
        }

        public bool Indeterminate { get; set; } = true;

        public int Max { get; set; } = 100;

        public int Progress { get; set; }
    }

    public class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = LayoutAttributes.Boolean(attrs, "checked") ?? false;
        }

        private bool _broadcasting;

        /// <summary>
        /// Changing it raises CheckedChange (setting the same value does not, nor does a change
        /// made from inside a CheckedChange handler).
        /// </summary>
        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                {
                    return;
                }

                _checked = value;
                if (_broadcasting)
                {
                    return;
                }

                _broadcasting = true;
                try
                {
                    CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
                finally
                {
                    _broadcasting = false;
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public void Toggle() => Checked = !Checked;

        /// <summary>A tap toggles the button, then runs the click listener.</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class Space : View
    {
        public Space(Context context) : base(context)
        {
        }

        public Space(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private static readonly List<string> ShownTexts = new List<string>();

        private Toast(string text, ToastLength duration)
        {
            Text = text;
            Duration = duration;
        }

        /// <summary>Not an Android member: the texts of the toasts shown so far.</summary>
        public static IReadOnlyList<string> Shown => ShownTexts.ToArray();

        public string Text { get; }

        public ToastLength Duration { get; }

        /// <summary>
        /// The context is ignored, and the toast holds only its text and duration.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);

        /// <summary>
        /// Records the text instead of displaying anything. The list is never cleared, so Shown
        /// keeps growing for the whole process.
        /// </summary>
        public void Show()
        {
            ShownTexts.Add(Text);
        }
    }
}
