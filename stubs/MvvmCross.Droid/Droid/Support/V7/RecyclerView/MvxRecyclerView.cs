// Stand-in for MvvmCross's MvxRecyclerView (written from this app's calls): a RecyclerView that comes with an
// MvxRecyclerAdapter (built on the binding context inflating the layout it is in), so that a layout or a
// binding only gives it ItemTemplateId, ItemsSource and ItemClick. Layouts name it
// "mvvmcross.droid.support.v7.recyclerview.MvxRecyclerView" or "MvxRecyclerView".
using System.Collections;
using System.Windows.Input;
using Android.Content;
using Android.Runtime;
using Android.Util;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using AndroidRecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    [Register("mvvmcross.droid.support.v7.recyclerview.MvxRecyclerView")]
    public class MvxRecyclerView : AndroidRecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0)
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            SetAdapter(new MvxRecyclerAdapter(MvxAndroidBindingContextHelpers.Current()));
        }

        public new MvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as MvxRecyclerAdapter;
            set => SetAdapter(value);
        }

        public IEnumerable ItemsSource
        {
            get => Adapter?.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        /// <summary>
        /// The layout every row is inflated from; 0 until set.
        /// </summary>
        public int ItemTemplateId
        {
            get => (Adapter?.ItemTemplateSelector as MvxDefaultTemplateSelector)?.ItemTemplateId ?? 0;
            set
            {
                Adapter.ItemTemplateSelector = new MvxDefaultTemplateSelector(value);
                Adapter.NotifyDataSetChanged();
            }
        }

        public ICommand ItemClick
        {
            get => Adapter?.ItemClick;
            set => Adapter.ItemClick = value;
        }
    }
}
