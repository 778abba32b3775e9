/*
 * Supplies the app's shared colors, button and label styles, slide-view style and per-platform
 * font family names as properties of one shared instance, Current. Colors are fixed values, while
 * each style getter builds a fresh Style whose setters read those colors and the font-family
 * properties, and derived styles chain to private base styles through BasedOn. Font names and the
 * tablet width depend on the device returned by FormsDevice, which prefers FakeDevice when one is
 * set, so a test device must be assigned before styles or widths are read if it is to affect them.
 */
using Enhanced.Mobile.Forms.Infrastructure;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Enhanced.Mobile.Forms
{
    public class GlobalResources
    {
        /// <summary>
        /// Cached real device, created on first use by FormsDevice and then reused; it stays null
        /// as long as FakeDevice is set, because the null-coalescing chain never reaches it.
        /// </summary>
        private static XamarinFormsDevice _device;

        /// <summary>
        /// When not null, this device answers every RuntimePlatform and Idiom lookup in place of
        /// the real one; setting it back to null makes lookups fall back to the cached real device.
        /// </summary>
        public static IXamarinFormsDevice FakeDevice { get; set; }

        /// <summary>
        /// Resolution order is FakeDevice if set, else the cached _device, else a new
        /// XamarinFormsDevice stored into _device. Because this is evaluated on every access, a
        /// change to FakeDevice takes effect on the next read.
        /// </summary>
        private static IXamarinFormsDevice FormsDevice => FakeDevice ?? (_device ?? (_device = new XamarinFormsDevice()));
        /// <summary>
        /// Single shared instance; it holds no state of its own, since every color, style and width
        /// below is computed when it is read.
        /// </summary>
        public static GlobalResources Current { get; } = new GlobalResources();

        #region Colors
        /// <summary>
        /// Color.FromHex reads six hex digits as RGB and eight as ARGB with alpha first, so
        /// PrimaryPale and GrayLightOpacity are translucent, while Warning and Info lead with FF
        /// and are fully opaque.
        /// </summary>
        public Color Primary => Color.FromHex("#47B75B");
        public Color PrimaryPale => Color.FromHex("#1A3CAD49");
        public Color PrimaryContrast => Color.FromHex("#306d00");
        public Color Accent => Color.FromHex("#4F007D");

        public Color PrimaryText => Color.Black;
        public Color PrimaryTextOnLight => Color.FromHex("#317D3C");
        public Color PrimaryTextWhite => Color.White;

        public Color Charcoal => Color.FromHex("#707070");
        public Color Gray => Color.FromHex("#BEC0C2");
        public Color GrayChrome => Color.FromHex("#E0E0E0");
        public Color GrayLight => Color.FromHex("#F4F4F4");
        public Color GrayLightOpacity => Color.FromHex("#CCF4F4F4");

        public Color Danger => Color.FromHex("#DB3832");
        public Color DangerOnLight => Color.FromHex("#D42B25");

        public Color Warning => Color.FromHex("#FFFF9700");
        public Color WarningOnLight => Color.FromHex("#9E5F00");

        public Color Info => Color.FromHex("#FF2F6CA0");
        public Color InfoOnLight => Color.FromHex("#2F6CA0");

        /// <summary>
        /// Written without the leading '#', which Color.FromHex accepts; Booked repeats the digits
        /// of InfoOnLight, so changing one of them does not change the other.
        /// </summary>
        public Color Booked => Color.FromHex("2f6ca0");
        public Color Absent => Color.FromHex("ff9700");
        #endregion Colors

        #region Font Awesome
        /// <summary>
        /// Every style getter returns a new Style instance on each read, so two reads give distinct
        /// objects, and the font family is resolved from the current device at that moment.
        /// </summary>
        public Style FontAwesomeBtnRegular => new Style(typeof(Button)) { Setters = { new Setter() { Property = Button.FontFamilyProperty, Value = FontAwesomeFontFamilyRegular } } };

        public Style FontAwesomeBtnSolid => new Style(typeof(Button)) { Setters = { new Setter() { Property = Button.FontFamilyProperty, Value = FontAwesomeFontFamilySolid } } };

        /// <summary>
        /// Shared base for most button styles, with height 40, corner radius 20 (half the height)
        /// and the medium named font size. Derived styles that raise the height to 60 also raise
        /// the radius to 30, keeping the half-height ratio, and a derived setter overrides the base
        /// setter for the same property.
        /// </summary>
        private Style BaseBtn => new Style(typeof(Button)) { Setters = { new Setter() { Property = Button.HeightRequestProperty, Value = 40 }, new Setter() { Property = Button.CornerRadiusProperty, Value = 20 }, new Setter() { Property = Button.FontSizeProperty, Value = NamedSize.Medium } } };

        public Style PrimaryBtn => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Primary }, new Setter() { Property = Button.HeightRequestProperty, Value = 60 }, new Setter() { Property = Button.CornerRadiusProperty, Value = 30 }, new Setter() { Property = Button.TextColorProperty, Value = PrimaryTextWhite } } };

        public Style PrimaryBtnRegular => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Primary }, new Setter() { Property = Button.TextColorProperty, Value = PrimaryTextWhite } } };

        public Style PrimaryBtnFontAwesomeSolid => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.FontFamilyProperty, Value = FontAwesomeFontFamilySolid }, new Setter() { Property = Button.BackgroundColorProperty, Value = Primary }, new Setter() { Property = Button.TextColorProperty, Value = PrimaryTextWhite } } };

        public Style SecondaryBtn => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Color.White }, new Setter() { Property = Button.TextColorProperty, Value = Primary }, new Setter() { Property = Button.BorderColorProperty, Value = Primary }, new Setter() { Property = Button.HeightRequestProperty, Value = 60 }, new Setter() { Property = Button.CornerRadiusProperty, Value = 30 }, new Setter() { Property = Button.BorderWidthProperty, Value = 1 } } };

        public Style SecondaryBtnRegular => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Color.White }, new Setter() { Property = Button.TextColorProperty, Value = Primary }, new Setter() { Property = Button.BorderColorProperty, Value = Primary }, new Setter() { Property = Button.BorderWidthProperty, Value = 1 } } };

        public Style BookedBtn => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Color.White }, new Setter() { Property = Button.TextColorProperty, Value = Booked }, new Setter() { Property = Button.BorderColorProperty, Value = Booked }, new Setter() { Property = Button.HeightRequestProperty, Value = 60 }, new Setter() { Property = Button.CornerRadiusProperty, Value = 30 }, new Setter() { Property = Button.BorderWidthProperty, Value = 1 } } };

        public Style BookedBtnRegular => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Color.White }, new Setter() { Property = Button.TextColorProperty, Value = Booked }, new Setter() { Property = Button.BorderColorProperty, Value = Booked }, new Setter() { Property = Button.BorderWidthProperty, Value = 1 } } };

        /// <summary>
        /// Unlike the other outlined buttons, the text color here is WarningOnLight while only the
        /// border uses Absent.
        /// </summary>
        public Style AbsentBtnRegular => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Color.White }, new Setter() { Property = Button.TextColorProperty, Value = WarningOnLight }, new Setter() { Property = Button.BorderColorProperty, Value = Absent }, new Setter() { Property = Button.BorderWidthProperty, Value = 1 } } };

        public Style AccentBtn => new Style(typeof(Button)) { BasedOn = BaseBtn, Setters = { new Setter() { Property = Button.BackgroundColorProperty, Value = Accent }, new Setter() { Property = Button.TextColorProperty, Value = PrimaryTextWhite } } };

        public Style FontAwesomeLabelRegular => new Style(typeof(Label)) { Setters = { new Setter() { Property = Button.FontFamilyProperty, Value = FontAwesomeFontFamilyRegular } } };

        public Style FontAwesomeLabelSolid => new Style(typeof(Label)) { Setters = { new Setter() { Property = Button.FontFamilyProperty, Value = FontAwesomeFontFamilySolid } } };
        #endregion

        #region Labels
        /// <summary>
        /// Private base for the title styles, with size 24 in Charcoal; the three public variants
        /// differ only in font family. Subtitles (20) and body text (18) follow the same
        /// base-plus-variant pattern, and LabelRegular (16) sets all three properties directly with
        /// no base.
        /// </summary>
        private Style Title => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = 24 }, new Setter { Property = Label.TextColorProperty, Value = Charcoal } } };

        public Style TitleRegular => new Style(typeof(Label)) { BasedOn = Title, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = RegularFontFamily } } };

        public Style TitleThin => new Style(typeof(Label)) { BasedOn = Title, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = ThinFontFamily } } };

        public Style TitleBold => new Style(typeof(Label)) { BasedOn = Title, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = BoldFontFamily } } };

        private Style SubtitleBase => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.TextColorProperty, Value = Charcoal }, new Setter { Property = Label.FontSizeProperty, Value = 20 } } };

        public Style SubtitleRegular => new Style(typeof(Label)) { BasedOn = SubtitleBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = RegularFontFamily } } };

        public Style SubtitleBold => new Style(typeof(Label)) { BasedOn = SubtitleBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = BoldFontFamily } } };

        public Style SubtitleThin => new Style(typeof(Label)) { BasedOn = SubtitleBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = ThinFontFamily } } };

        private Style BodyBase => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.TextColorProperty, Value = Charcoal }, new Setter { Property = Label.FontSizeProperty, Value = 18 } } };

        public Style BodyRegular => new Style(typeof(Label)) { BasedOn = BodyBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = RegularFontFamily } } };

        public Style BodyThin => new Style(typeof(Label)) { BasedOn = BodyBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = ThinFontFamily } } };

        public Style BodyBold => new Style(typeof(Label)) { BasedOn = BodyBase, Setters = { new Setter() { Property = Label.FontFamilyProperty, Value = BoldFontFamily } } };

        public Style LabelRegular => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.TextColorProperty, Value = Charcoal }, new Setter { Property = Label.FontSizeProperty, Value = 16 }, new Setter() { Property = Label.FontFamilyProperty, Value = RegularFontFamily } } };
        #endregion Labels

        #region Slide View

        /// <summary>
        /// Returns 400 on tablets and -1 on any other idiom; -1 is the Xamarin.Forms default for
        /// WidthRequest, meaning no requested width, so a view bound to this keeps its natural
        /// width off tablets.
        /// </summary>
        public int TabletWidthRequest => FormsDevice.Idiom == TargetIdiom.Tablet ? 400 : -1;

        /// <summary>
        /// Uses Charcoal for the unselected indicators and Primary for the current one, and hides
        /// the slide view's navigation buttons.
        /// </summary>
        public Style SlideViewStyle => new Style(typeof(RadSlideView)) { Setters = { new Setter { Property = RadSlideView.IndicatorColorProperty, Value = Charcoal }, new Setter { Property = RadSlideView.SelectedIndicatorColorProperty, Value = Primary }, new Setter { Property = RadSlideView.ShowButtonsProperty, Value = false } } };

        #endregion

        #region Fonts

        /// <summary>
        /// iOS takes the font's family name and Android takes the asset file name, then '#', then
        /// the family name; any other RuntimePlatform string, matched exactly and case-sensitively,
        /// gets string.Empty. The same three-way switch repeats for each font property below.
        /// </summary>
        private static string FontAwesomeFontFamilyRegular => FormsDevice.RuntimePlatform switch
        {
            "iOS" => "FontAwesome5Free-Regular",
            "Android" => "FontAwesomeRegular.ttf#FontAwesome5Free-Regular",
            _ => string.Empty,
        };

        private static string FontAwesomeFontFamilySolid => FormsDevice.RuntimePlatform switch
        {
            "iOS" => "FontAwesome5Free-Solid",
            "Android" => "FontAwesomeSolid.ttf#FontAwesome5Free-Solid",
            _ => string.Empty,
        };

        private static string ThinFontFamily => FormsDevice.RuntimePlatform switch
        {
            "iOS" => "sf-compact-display-thin",
            "Android" => "sf-compact-display-thin.ttf#sf-compact-display-thin",
            _ => string.Empty,
        };

        private static string RegularFontFamily => FormsDevice.RuntimePlatform switch
        {
            "iOS" => "sf-compact-display-regular",
            "Android" => "sf-compact-display-regular.ttf#sf-compact-display-regular",
            _ => string.Empty,
        };

        /// <summary>
        /// Despite the name, this maps to the medium weight of the font on both platforms.
        /// </summary>
        private static string BoldFontFamily => FormsDevice.RuntimePlatform switch
        {
            "iOS" => "sf-compact-display-medium",
            "Android" => "sf-compact-display-medium.ttf#sf-compact-display-medium",
            _ => string.Empty,
        };
        #endregion Fonts
    }
}
