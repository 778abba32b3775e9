namespace Enhanced.Mobile.Android.Controls.Adapters
{
    /// <summary>
    /// The row layouts of table rows (BaseAdapter): each template names the layout its rows inflate.
    /// Several row types may share one template.
    /// </summary>
    public static class TemplateId
    {
        /// <summary>
        /// Title and an accessory icon.
        /// </summary>
        public const int DefaultRow = Resource.Layout.Control_TextViewAndAccessory;

        /// <summary>
        /// Title with a progress bar that stands in for it while the command runs.
        /// </summary>
        public const int Command = Resource.Layout.Control_CommandLayout;

        /// <summary>
        /// Title and a value beside it.
        /// </summary>
        public const int Value1 = Resource.Layout.Control_TwoTextViews;

        /// <summary>
        /// Title and a subtitle below it.
        /// </summary>
        public const int Subtitle = Resource.Layout.Control_TextAndSubtitle;

        /// <summary>
        /// An image pager with its page indicator.
        /// </summary>
        public const int Images = Resource.Layout.Control_ImagePager;

        /// <summary>
        /// A single text.
        /// </summary>
        public const int Text = Resource.Layout.Control_SingleTextView;

        /// <summary>
        /// Title, an accessory icon and a progress bar.
        /// </summary>
        public const int ProgressAccessoryRow = Resource.Layout.Control_TextIconAndProgressItem;

        /// <summary>
        /// A Font Awesome icon, a title and a switch.
        /// </summary>
        public const int TextWithFontAwesomeIcon = Resource.Layout.Control_FilterListItem;
    }
}
