/*
 * Covers the journals, observations, images and filters tabs opened from home tiles inside the
 * drawer activity. Tabs are found among the tab bar's resumed child fragments; screens pushed over
 * the tabs are found in the drawer's own fragment manager. Checks mostly read view models
 * directly, with visible texts used where the rendered result matters. Tests that add seed data to
 * TestApp.Store do it under Store.Gate and remove it again in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android;
using Enhanced.Mobile.Android.Views;
using Enhanced.Mobile.Android.Views.Obvitro;
using Enhanced.Mobile.Forms.Shared.ViewModel;
using Enhanced.Mobile.Tests.Android;
using Enhanced.Mobile.ViewModels;
using Enhanced.Mobile.ViewModels.Obvitro;
using Xunit;
using ObservationFrameworkSectionItem = Enhanced.Mobile.Forms.Dto.ObservationFrameworkSectionItem;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Enhanced.Mobile.Tests.Jobs
{
    public class ObvitroTests
    {
        /// <summary>
        /// Null while the top activity is not the drawer, which makes the helpers below return null
        /// and keeps WaitFor polling.
        /// </summary>
        private static DrawerView Drawer => ActivityStack.Top as DrawerView;

        private static ObvitroTabBarView TabBar => Drawer?.SupportFragmentManager.Fragments.OfType<ObvitroTabBarView>().LastOrDefault(f => f.IsResumed);

        /// <summary>Signs in and taps the home tile with that title; gives the tab it opens once it shows.</summary>
        private static TFragment OpenTab<TFragment>(string tile) where TFragment : Fragment
        {
            // Each call signs in again from scratch.
            var home = SignInTests.SignInToHome();
            ((HomeViewModel)home.BindingContext).MenuItems.Single(item => item.MenuTitle == tile).MenuCommand.Execute(null);
            return TestApp.WaitFor(() => Tab<TFragment>(), tile + " tab");
        }

        /// <summary>
        /// The pager keeps neighbouring pages resumed, so UserVisibleHint is what picks the page
        /// actually showing.
        /// </summary>
        private static TFragment Tab<TFragment>() where TFragment : Fragment =>
            TabBar?.ChildFragmentManager.Fragments.OfType<TFragment>().FirstOrDefault(f => f.IsResumed && f.UserVisibleHint);

        /// <summary>The screen pushed over the tab bar in the drawer.</summary>
        private static TFragment Pushed<TFragment>() where TFragment : Fragment =>
            Drawer?.SupportFragmentManager.Fragments.OfType<TFragment>().LastOrDefault(f => f.IsResumed);

        /// <summary>
        /// Unlike a plain tree walk, this skips any view that isn't Visible along with everything
        /// under it, and takes text only from TextViews. Empty strings are kept.
        /// </summary>
        private static IEnumerable<string> Texts(View view) =>
            view.Visibility != ViewStates.Visible ? Enumerable.Empty<string>()
                : view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Texts(group.GetChildAt(i)))
                : view is TextView text ? new[] { text.Text } : Enumerable.Empty<string>();

        /// <summary>
        /// Flattens each section into its title, the texts of its default rows, then its footer.
        /// Nulls are dropped but empty strings stay, which is why the links test expects a trailing
        /// "".
        /// </summary>
        private static string[] Rows(IEnumerable<TableSectionViewModel> sections) =>
            sections.SelectMany(s => new[] { s.Title }.Concat(s.TableRowViewModels.OfType<TableDefaultRowViewModel>().Select(r => r.Text)).Append(s.Footer)).Where(t => t != null).ToArray();

        [Fact]
        public void A_parent_sees_the_journals_newest_first_searches_and_opens_one()
        {
            var tab = OpenTab<DailyJournalsView>("Daily Journals");
            // The seeded journals are expected newest first.
            Assert.Equal(new[] { "Sensory play with water", "Building a cubby", "Music morning", "Autumn leaves" },
                tab.ViewModel.DailyJournalCellViewModels.Select(c => c.Title));

            // The query is uppercase while the title is not, so the search must ignore case.
            // Passing false sets the query without submitting it.
            tab.View.FindViewById<SearchView>(Resource.Id.searchView).SetQuery("CUBBY", false);
            // Lets the filter apply before the list is read.
            MainLoop.RunUntilIdle();

            var cell = Assert.Single(tab.ViewModel.DailyJournalCellViewModels);
            Assert.Contains("Wombats (3-5 yrs)", cell.Description);
            // Checks the rendered list as well as the view model.
            Assert.Contains("Building a cubby", Texts(tab.View));
            cell.ShowCommand.Execute(null);
            var journal = TestApp.WaitFor(Pushed<DailyJournalView>, "journal");
            Assert.Contains("The Wombats built a cubby from crates and blankets.", Rows(journal.ViewModel.TableSectionViewModels));
            // The pushed journal puts its title in the drawer's navigation bar.
            Assert.Contains("Building a cubby", Drawer.NavigationTitle.Text);
            var photos = journal.ViewModel.TableSectionViewModels.SelectMany(s => s.TableRowViewModels).OfType<TableImagesRowViewModel>().Single().ImagesViewModel;
            // The photo is downloaded in the background; the wait ends once its URI is set, and
            // the file must then exist on disk.
            Assert.True(File.Exists(TestApp.WaitFor(() => Assert.Single(photos.ImageViewModels).ImageUri, "journal photo").LocalPath));
        }

        [Fact]
        public void A_parent_opens_an_observation_and_each_childs_framework_links()
        {
            var tab = OpenTab<ObservationsView>("Observations");
            Assert.Equal(new[] { "Olivia stacks blocks", "Sharing the drums" },
                tab.ViewModel.ObservationCellViewModels.Select(c => c.Title));

            // Opens the first observation, which pushes a screen with its own tab bar over the
            // drawer's tabs.
            tab.ViewModel.ObservationCellViewModels[0].ShowCommand.Execute(null);
            var observation = TestApp.WaitFor(Pushed<ObservationTabBarView>, "observation");
            var text = TestApp.WaitFor(() => observation.ChildFragmentManager.Fragments.OfType<ObservationView>().FirstOrDefault(f => f.IsResumed), "observation tab");
            Assert.Contains("Olivia stacked five blocks and counted them.", Rows(text.ViewModel.TableSectionViewModels));

            Assert.True(observation.SelectTab("FrameworkLinks"));
            // Waits until the children tab has built its sections, since it is resumed before they
            // load.
            var children = TestApp.WaitFor(() => observation.ChildFragmentManager.Fragments.OfType<ObservationChildrenView>().FirstOrDefault(f => f.IsResumed && f.ViewModel.TableSectionViewModels != null), "framework links");
            Assert.Equal(new[] { "Children", "Olivia Citizen" }, Rows(children.ViewModel.TableSectionViewModels));

            ((TableDefaultRowViewModel)children.ViewModel.TableSectionViewModels[0].TableRowViewModels[0]).SelectedCommand.Execute(null);
            var links = TestApp.WaitFor(Pushed<ObservationFrameworkLinksView>, "child's framework links");
            // The second outcome section has no rows and an empty footer, so it contributes only
            // its title and "".
            Assert.Equal(new[] { "Outcome 4: Children are confident and involved learners", "Persists with a hard task.", "Outcome 5: Children are effective communicators", "" },
                Rows(links.ViewModel.TableSectionViewModels));
        }

        [Fact]
        public void A_parent_pages_through_the_photos_shares_one_and_downloads_one()
        {
            var grid = OpenTab<ImagesCollectionView>("Images");
            Assert.Equal(8, grid.ViewModel.ImageViewModels.Count);
            var recycler = grid.View.FindViewById<global::Android.Support.V7.Widget.RecyclerView>(Resource.Id.fragment_recyclerview);
            // Waits for every image to be downloaded, so the preview and the byte comparison have
            // local files to use.
            TestApp.WaitFor(() => grid.ViewModel.ImageViewModels.All(i => i.ImageUri != null) ? grid : null, "downloaded photos");

            // Tapping the second cell opens the preview, which numbers pages from 1.
            recycler.GetChildAt(1).FindViewById<ImageView>(Resource.Id.imageView).PerformClick();
            var preview = TestApp.WaitFor(Pushed<ImagesPreviewView>, "photo preview");
            Assert.Equal("2 of 8", Drawer.NavigationTitle.Text);
            var pager = preview.View.FindViewById<global::Android.Support.V4.View.ViewPager>(Resource.Id.images_source_viewpager);
            // Page index 2 is the third photo, so the title moves on to "3 of 8".
            pager.CurrentItem = 2;
            MainLoop.RunUntilIdle();
            Assert.Equal("3 of 8", Drawer.NavigationTitle.Text);

            preview.View.FindViewById<Button>(Resource.Id.share_button).PerformClick();
            // Sharing starts a chooser intent rather than a target app, and ActivityStack records
            // it.
            var chooser = ActivityStack.ExternalIntents.Last();
            Assert.Equal(global::Android.Content.Intent.ActionChooser, chooser.Action);

            var downloads = global::Android.OS.Environment.GetExternalStoragePublicDirectory(global::Android.OS.Environment.DirectoryDownloads).AbsolutePath;
            // Files already in Downloads are noted first, so only the new one is picked up.
            var before = Directory.Exists(downloads) ? Directory.GetFiles(downloads, "Image-*.jpg") : Array.Empty<string>();
            preview.View.FindViewById<Button>(Resource.Id.download_button).PerformClick();
            // SingleOrDefault is null until the file appears, and throws if more than one new file
            // matches.
            var saved = TestApp.WaitFor(() => Directory.GetFiles(downloads, "Image-*.jpg").Except(before).SingleOrDefault(), "downloaded file");
            // The saved file must match, byte for byte, the photo on the page being shown.
            Assert.Equal(File.ReadAllBytes(preview.ViewModel.ImageViewModels[2].ImageUri.LocalPath), File.ReadAllBytes(saved));
        }

        /// <summary>The filter screen's row that shows that text.</summary>
        private static View Row(FiltersView filters, string text)
        {
            var recycler = filters.View.FindViewById<global::Android.Support.V7.Widget.RecyclerView>(Resource.Id.recyclerView);
            // Only rows laid out on screen are seen, and Single throws unless exactly one shows
            // the text.
            return Enumerable.Range(0, recycler.ChildCount).Select(recycler.GetChildAt).Single(row => Texts(row).Contains(text));
        }

        private static void WaitForCounts(int journals, int observations, int images)
        {
            var drawer = Drawer.ViewModel;
            // The drawer's counts update after a filter change, so the wait polls until all three
            // match.
            TestApp.WaitFor(() => drawer.FilteredDailyJournalsCount == journals && drawer.FilteredObservationsCount == observations
                && drawer.FilteredImagesCount == images ? drawer : null, $"counts {journals}/{observations}/{images}");
        }

        [Fact]
        public void A_child_switched_off_or_a_shorter_period_narrows_the_lists_and_the_drawers_counts_and_all_widens_them_after_the_tabs_were_browsed()
        {
            var journals = OpenTab<DailyJournalsView>("Daily Journals");
            // The counts at the start, with every filter at its default.
            WaitForCounts(4, 2, 8);
            // The pages the pager lets go keep lists that a filter change must not lay out.
            Assert.True(TabBar.SelectTab("Filters"));
            TestApp.WaitFor(() => Tab<FiltersView>(), "filters tab");
            Assert.True(TabBar.SelectTab("DailyJournals"));
            TestApp.WaitFor(() => Tab<DailyJournalsView>(), "journals tab");
            Assert.True(TabBar.SelectTab("Filters"));
            var filters = TestApp.WaitFor(() => Tab<FiltersView>(), "filters tab");

            // The switch in the child's row of the filters list.
            var olivia = Row(filters, "Olivia Citizen").FindViewById<global::Android.Support.V7.Widget.SwitchCompat>(Resource.Id.SwitchView);
            olivia.Toggle();
            // Switching the child off narrows the counts from 4/2/8 to 2/1/4.
            WaitForCounts(2, 1, 4);
            Assert.Equal(new[] { "Building a cubby", "Music morning" }, journals.ViewModel.DailyJournalCellViewModels.Select(c => c.Title));

            // The switch is disabled while the change applies, so the test waits for it before
            // toggling again.
            TestApp.WaitFor(() => olivia.Enabled ? olivia : null, "switch enabled again");
            olivia.Toggle();
            WaitForCounts(4, 2, 8);
            Row(filters, "One week").PerformClick();
            // One week drops one journal and one image, giving 3/2/7.
            WaitForCounts(3, 2, 7);
            Assert.Equal(new[] { "Sensory play with water", "Building a cubby", "Music morning" }, journals.ViewModel.DailyJournalCellViewModels.Select(c => c.Title));

            Row(filters, "All").PerformClick();
            // All adds an observation, giving 4/3/8; One month then gives the starting counts
            // again.
            WaitForCounts(4, 3, 8);
            Row(filters, "One month").PerformClick();
            WaitForCounts(4, 2, 8);
        }

        [Theory]
        [InlineData("possums", new[] { "Sensory play with water", "Autumn leaves" })]
        [InlineData("Brunswick", new[] { "Sensory play with water", "Building a cubby", "Autumn leaves" })]
        [InlineData("  ", new[] { "Sensory play with water", "Building a cubby", "Music morning", "Autumn leaves" })]
        [InlineData("volcano", new string[0])]
        public void The_journal_search_matches_title_room_or_service_and_shows_the_empty_state_for_none(string query, string[] titles)
        {
            var tab = OpenTab<DailyJournalsView>("Daily Journals");
            // Whitespace-only text matches every journal, and "volcano" matches none.
            tab.View.FindViewById<SearchView>(Resource.Id.searchView).SetQuery(query, false);
            MainLoop.RunUntilIdle();

            Assert.Equal(titles, tab.ViewModel.DailyJournalCellViewModels.Select(c => c.Title));
            var empty = tab.View.FindViewById<LinearLayout>(Resource.Id.noItemsCard);
            // The empty card is shown only when no journal matches.
            Assert.Equal(titles.Length == 0 ? ViewStates.Visible : ViewStates.Gone, empty.Visibility);
            Assert.Equal(titles.Length == 0, Texts(empty).Contains(tab.ViewModel.NoItemsText));
        }

        [Fact]
        public void A_childs_own_framework_comment_replaces_the_template_and_untitled_items_are_general_comments()
        {
            var store = TestApp.Store;
            ObservationFrameworkSectionItem[] templates;
            lock (store.Gate)
            {
                // Observation 2 gets two extra items: one on the same outcome as its first item,
                // and one with no framework item.
                var drums = store.Observations.Single(o => o.ObservationId == 2);
                var outcome2 = drums.FrameworkSectionItems.First().FrameworkSectionItem;
                templates = new[]
                {
                    new ObservationFrameworkSectionItem { DatabaseId = 1, ObservationFrameworkSectionItemId = 901, Comment = "Children took turns.", Observation = drums, FrameworkSectionItem = outcome2 },
                    new ObservationFrameworkSectionItem { DatabaseId = 1, ObservationFrameworkSectionItemId = 902, Comment = "The group kept a steady beat.", Observation = drums },
                };
                // Added while holding the store's lock because the app reads the store from other
                // threads.
                drums.FrameworkSectionItems.AddRange(templates);
            }

            // The finally block removes exactly the added items, so later tests see the seeded
            // observation.
            try
            {
                var tab = OpenTab<ObservationsView>("Observations");
                tab.ViewModel.ObservationCellViewModels.Single(c => c.Title == "Sharing the drums").ShowCommand.Execute(null);
                var observation = TestApp.WaitFor(Pushed<ObservationTabBarView>, "observation");
                Assert.True(observation.SelectTab("FrameworkLinks"));
                var children = TestApp.WaitFor(() => observation.ChildFragmentManager.Fragments.OfType<ObservationChildrenView>().FirstOrDefault(f => f.IsResumed && f.ViewModel.TableSectionViewModels != null), "framework links");

                ((TableDefaultRowViewModel)Assert.Single(children.ViewModel.TableSectionViewModels[0].TableRowViewModels)).SelectedCommand.Execute(null);
                var links = TestApp.WaitFor(Pushed<ObservationFrameworkLinksView>, "Jack's framework links");
                // The child's own comment stands in for the added item's comment on that outcome,
                // and the untitled item appears under "General Comments".
                Assert.Equal(new[] { "Outcome 2: Children are connected with and contribute to their world", "Jack waited for his turn.", "General Comments", "The group kept a steady beat." },
                    Rows(links.ViewModel.TableSectionViewModels));
            }
            finally
            {
                lock (store.Gate)
                {
                    store.Observations.Single(o => o.ObservationId == 2).FrameworkSectionItems.RemoveAll(templates.Contains);
                }
            }
        }
    }
}
