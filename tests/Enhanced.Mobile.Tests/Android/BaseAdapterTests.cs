/*
 * Checks through xUnit that the Android BaseAdapter reports no items until its typed source is
 * set, and that a command row shows either its title or its progress bar depending on its command.
 * The second test binds one holder to two command rows in turn, so it also proves that binding
 * resets both views rather than only switching one on.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Infrastructure;
using Enhanced.Mobile.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Xunit;

namespace Enhanced.Mobile.Tests.Android
{
    public class BaseAdapterTests
    {
        /// <summary>
        /// Each call builds a fresh adapter over the application context with null as the second
        /// argument, so the tests share no adapter state.
        /// </summary>
        private static BaseAdapter Adapter() => new BaseAdapter(new MvxAndroidBindingContext(global::Android.App.Application.Context, null));

        [Fact]
        public void A_list_whose_rows_are_not_bound_yet_counts_none()
        {
            Assert.Equal(0, Adapter().ItemCount);
        }

        [Fact]
        public void A_command_row_shows_its_progress_while_its_command_runs_and_its_text_when_free()
        {
            // The second delegate returns false, and the adapter is expected to show a row with
            // this command as busy.
            var busy = new AsyncDelegateCommand(_ => Task.CompletedTask, () => false);
            var adapter = Adapter();
            adapter.TypedItemsSource = new List<TableRowViewModel>
            {
                new TableCommandRowViewModel { Text = "Book", SelectedCommand = busy },
                new TableCommandRowViewModel { Text = "Close", SelectedCommand = new AsyncDelegateCommand(_ => Task.CompletedTask) },
            };
            // Both rows are command rows, so one holder made from row 0's view type can serve both
            // binds.
            var holder = adapter.OnCreateViewHolder(new RecyclerView(global::Android.App.Application.Context), adapter.GetItemViewType(0));
            var text = holder.ItemView.FindViewById<TextView>(Resource.Id.TitleTextView);
            var progress = holder.ItemView.FindViewById<ProgressBar>(Resource.Id.ProgressBar);

            adapter.OnBindViewHolder(holder, 0);
            Assert.Equal((ViewStates.Invisible, ViewStates.Visible), (text.Visibility, progress.Visibility));

            // Row 1's command is built without the false-returning delegate, so rebinding must
            // bring the title back and hide the progress bar.
            adapter.OnBindViewHolder(holder, 1);
            Assert.Equal((ViewStates.Visible, ViewStates.Invisible), (text.Visibility, progress.Visibility));
        }
    }
}
