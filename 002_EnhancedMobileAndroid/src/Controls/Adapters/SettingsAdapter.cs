/*
 * Builds a settings list from a flat list of rows of three kinds. Detail rows show a text value,
 * disclosure rows add a tappable chevron, and switch rows show a switch. Each row class maps to a
 * view type that is also its layout resource id, so OnCreateViewHolder can inflate the view type
 * directly and pick the matching holder. Consecutive rows of the same section share one heading,
 * shown on the first row only. A switch row passes each toggle to its own callback, which can
 * refuse it. A disclosure tap raises ItemClick with the row's section.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Infrastructure;
using Humanizer;

namespace Enhanced.Mobile.Android.Controls.Adapters
{
    class SettingsAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// The view type constants are the layout ids themselves, which lets viewType be passed
        /// straight to Inflate.
        /// </summary>
        private const int DetailSettingsRowType = Resource.Layout.SettingsItemLayout;
        private const int SwitchSettingsRowType = Resource.Layout.SettingsItemSwitchLayout;
        private const int DisclosureViewType = Resource.Layout.SettingsItemDisclosureLayout;
        
        /// <summary>
        /// The list is kept as given, not copied, and positions index into it directly, so
        /// ItemCount and each bind follow its current contents.
        /// </summary>
        private readonly List<SettingsRow> _rows;

        public SettingsAdapter(List<SettingsRow> rows)
        {
            _rows = rows;
        }
        
        public override int ItemCount => _rows.Count;
        
        public event EventHandler<SettingSection> ItemClick;

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            Func<View, RecyclerView.ViewHolder> viewHolderFactory;
            
            switch (viewType)
            {
                case SwitchSettingsRowType:
                    viewHolderFactory = v => new SwitchSettingsItemViewHolder(v);
                    break;
                case DetailSettingsRowType:
                    viewHolderFactory = v => new DetailSettingsItemViewHolder(v);
                    break;
                case DisclosureViewType:
                    viewHolderFactory = v => new DisclosureSettingsItemViewHolder(v);
                    break;
                // GetItemViewType returns 0 for a row of any other class, and that value matches
                // none of the layout ids, so it ends up here.
                default:
                    throw new ArgumentOutOfRangeException(nameof(viewType));
            }
            
            var view = LayoutInflater.From(parent.Context).Inflate(viewType, parent, false);
            return viewHolderFactory(view);
        }
        
        public override int GetItemViewType(int position)
        {
            var settingsRow = _rows[position];

            // Exact type comparison is used rather than is, so a DisclosureSettingsRow, which
            // derives from DetailSettingsRow, gets its own view type and not the detail one.
            if (settingsRow.GetType() == typeof(SwitchSettingsRow))
                return SwitchSettingsRowType;
            
            if (settingsRow.GetType() == typeof(DetailSettingsRow))
                return DetailSettingsRowType;
            
            if (settingsRow.GetType() == typeof(DisclosureSettingsRow))
                return DisclosureViewType;
            
            return default(int);
        }
        
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var row = _rows[position];
            // Worked out again from the row, so the casts below match the holder that
            // OnCreateViewHolder made for this view type.
            var itemViewType = GetItemViewType(position);
            
            switch (itemViewType)
            {
                case SwitchSettingsRowType:
                    var switchSettingsRow = (SwitchSettingsRow) row;
                    var switchItemViewHolder = (SwitchSettingsItemViewHolder) holder;

                    // The handler of the row the holder showed before goes first, so neither the
                    // checked state below nor a toggle runs it for this row.
                    switchItemViewHolder.Switch.CheckedChange -= switchItemViewHolder.CheckedChange;
                    switchItemViewHolder.Switch.Checked = switchSettingsRow.Checked;
                    switchItemViewHolder.CheckedChange = (b, eventArgs) =>
                    {
                        // The row callback returns false to refuse the change; the switch is then
                        // set back, which raises no CheckedChange from inside this handler.
                        var success = switchSettingsRow.CheckedChange(eventArgs.IsChecked);
                        
                        // NOTE: Revert if unsuccessful
                        if (!success)
                            switchItemViewHolder.Switch.Checked = !eventArgs.IsChecked;
                    };
                    switchItemViewHolder.Switch.CheckedChange += switchItemViewHolder.CheckedChange;
                    break;
                case DisclosureViewType:
                    var disclosureSettingsViewHolder = (DisclosureSettingsItemViewHolder) holder;
                    
                    // As with the switch, the previous row's click handler is detached first, so a
                    // recycled holder raises only the current row's section.
                    disclosureSettingsViewHolder.Clickable.Click -= disclosureSettingsViewHolder.Click;
                    disclosureSettingsViewHolder.Click = (b, eventArgs) => OnClick(row.Title);
                    disclosureSettingsViewHolder.Clickable.Click += disclosureSettingsViewHolder.Click;
                    
                    FontAwesomeManager.Awesomify(disclosureSettingsViewHolder.Disclosure, FontAwesome.AngleRight);
                    // Disclosure rows and holders derive from the detail ones, so the detail casts
                    // below also succeed for them and they get the same detail text.
                    goto case DetailSettingsRowType; // NOTE: Fall through
                case DetailSettingsRowType:
                    var detailSettingsViewHolder = (DetailSettingsItemViewHolder) holder;
                    var detailSettingsRow = (DetailSettingsRow) row;

                    // NOTE: Reduce long text width to 19 characters to make consistent wrapping
                    var detail = detailSettingsViewHolder.Detail.Context.IsLessThanPhoneWidth() && detailSettingsRow.Detail.Length > 22 ? 
                                 detailSettingsRow.Detail.Substring(0, 19) + "..." :
                                 detailSettingsRow.Detail;
                    
                    // On a narrow screen a 30-character detail shows as its first 19 characters
                    // plus "...", 22 in all; a detail of 22 characters or fewer, or any detail on
                    // a wider screen, shows whole.
                    detailSettingsViewHolder.Detail.Text = detail;
                    break;
            }

            // All three holder classes derive from SettingsItemViewHolder, so the title and label
            // are set here for every kind of row.
            var settingsViewHolder = (SettingsItemViewHolder) holder;
            
            // NOTE: This stops the title redisplaying in each row
            if (position > 0 && row.Title == _rows[position - 1].Title)
            {
                // For sections A, A, B the headings are shown, hidden and shown; rows of one
                // section must be adjacent for this to group them under one heading.
                settingsViewHolder.Title.Visibility = ViewStates.Gone;
            }
            else
            {
                // Shown again, as a recycled holder may have hidden it for another row.
                settingsViewHolder.Title.Visibility = ViewStates.Visible;
                // Humanizer turns the SettingSection value into words, and LetterCasing.AllCaps
                // upper-cases them.
                settingsViewHolder.Title.Text = row.Title.Humanize(LetterCasing.AllCaps);
            }
            
            settingsViewHolder.Label.Text = row.Label;
        }

        /// <summary>
        /// Subscribers learn which section was tapped, not the row position, so rows that share a
        /// section raise the same value.
        /// </summary>
        private void OnClick(SettingSection section)
        {
            ItemClick?.Invoke(this, section);
        }
    }
    
    /// <summary>
    /// Title is the section, which serves both as the heading text and as the key that groups
    /// adjacent rows; Label is the row's own text.
    /// </summary>
    abstract class SettingsRow
    {
        protected SettingsRow(SettingSection title, string label)
        {
            Title = title;
            Label = label;
        }
    
        public SettingSection Title { get; }
        
        public string Label { get; }
    }
    
    class DetailSettingsRow : SettingsRow
    {
        public DetailSettingsRow(SettingSection title, string label, string detail) : base(title, label)
        {
            Detail = detail;
        }
        
        /// <summary>
        /// Detail is read on each bind, so a changed value appears the next time the row is bound.
        /// </summary>
        public string Detail { get; set; }
    }

    /// <summary>
    /// Adds no members; its class alone selects the disclosure layout, and inheriting Detail lets
    /// it reuse the detail binding.
    /// </summary>
    class DisclosureSettingsRow : DetailSettingsRow
    {
        public DisclosureSettingsRow(SettingSection title, string label, string detail) : base(title, label, detail)
        {
        }
    }
    
    class SwitchSettingsRow : SettingsRow
    {
        /// <summary>
        /// checkedChanged receives the switch's new state and returns whether it was accepted;
        /// false makes the adapter set the switch back.
        /// </summary>
        public SwitchSettingsRow(SettingSection title, string label, bool @checked, Func<bool, bool> checkedChanged) : base(title, label)
        {
            Checked = @checked;
            CheckedChange = checkedChanged;
        }
        
        public bool Checked { get; }
        
        public Func<bool, bool> CheckedChange { get; }
    }
    
    /// <summary>
    /// Derives from the detail holder, so its layout must also contain the detail view; it also
    /// finds the clickable area and the chevron text by id.
    /// </summary>
    sealed class DisclosureSettingsItemViewHolder : DetailSettingsItemViewHolder
    {
        public DisclosureSettingsItemViewHolder(View view) : base(view)
        {
            Clickable = view.FindViewById<RelativeLayout>(Resource.Id.clickable);
            Disclosure = view.FindViewById<TextView>(Resource.Id.disclosure);
        }
        
        public RelativeLayout Clickable { get; }
        
        public TextView Disclosure { get; }

        /// <summary>The click handler of the row bound last, so a rebind can remove it.</summary>
        public EventHandler Click { get; set; }
    }

    class DetailSettingsItemViewHolder : SettingsItemViewHolder
    {
        public DetailSettingsItemViewHolder(View view) : base(view)
        {
            Detail = view.FindViewById<TextView>(Resource.Id.detail);
        }
        
        public TextView Detail { get; }
    }

    class SwitchSettingsItemViewHolder : SettingsItemViewHolder
    {
        public SwitchSettingsItemViewHolder(View view) : base(view)
        {
            Switch = view.FindViewById<SwitchCompat>(Resource.Id.uiSwitch);
        }
        
        public SwitchCompat Switch { get; }

        /// <summary>The checked-change handler of the row bound last, so a rebind can remove it.</summary>
        public EventHandler<CompoundButton.CheckedChangeEventArgs> CheckedChange { get; set; }
    }

    /// <summary>
    /// Every settings layout must contain views with the title and label ids, because each bind
    /// sets both.
    /// </summary>
    abstract class SettingsItemViewHolder : RecyclerView.ViewHolder
    {
        protected SettingsItemViewHolder(View view) : base(view)
        {
            Title = view.FindViewById<TextView>(Resource.Id.title);
            Label = view.FindViewById<TextView>(Resource.Id.label);
        }
        
        public TextView Title { get; }
        
        public TextView Label { get; }
    }
}
