/*
 * Hosts the app's main navigation screen: a full-height layout with a custom status bar strip, a
 * top bar with back and menu buttons, a side menu whose items run view-model commands, and a
 * fragment container for the pages. OnCreate registers fragment-to-view-model mappings first, then
 * inflates the layout, runs the base setup, builds the menu and bindings, and on newer Android
 * versions publishes launcher shortcuts that are kept in step with the content services. Back
 * navigation pops fragments from the main container until the back stack is empty, and the back
 * button's visibility follows that stack. The Paused, IsAnimating and IsLoadingNotification flags
 * gate input and can be read by other code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Controls.ResideMenu;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Android.ValueConverters;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.PresentationHints;
using Enhanced.Mobile.Resources.Shared;
using Enhanced.Mobile.ViewModels.Shared;
using Humanizer;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Hints;

namespace Enhanced.Mobile.Android.Views
{
    /// <summary>
    /// Listens to the support fragment manager's back stack so the top-bar back button can be shown
    /// only when there is a fragment to pop.
    /// </summary>
    [Activity]
    public sealed class DrawerView : Base.BaseCachingActivity<DrawerViewModel>, global::Android.Support.V4.App.FragmentManager.IOnBackStackChangedListener
    {
        /// <summary>
        /// Null until SetupMenu runs in OnCreate. CloseDrawer and OnRestoreInstanceState check for
        /// null, but the other members here use it directly.
        /// </summary>
        internal ResideMenu ResideMenu { get; set; }
        /// <summary>
        /// Bundle key that carries the menu's open state across a save and restore of the activity.
        /// </summary>
        private const string IsMenuOpenedKey = "IsMenuOpened";

        /// <summary>
        /// One item per menu entry, all created in SetupMenu and kept so the binding set can target
        /// them.
        /// </summary>
        private ResideMenuItem ItemHome { get; set; }
        private ResideMenuItem ItemCasualBookings { get; set; }
        private ResideMenuItem ItemJournals { get; set; }
        private ResideMenuItem ItemObservations { get; set; }
        private ResideMenuItem ItemImages { get; set; }
        private ResideMenuItem ItemContacts { get; set; }
        private ResideMenuItem ItemPaymentDetails { get; set; }
        private ResideMenuItem ItemCentres { get; set; }
        private ResideMenuItem ItemSettings { get; set; }
        private ResideMenuItem ItemSignOut { get; set; }

        /// <summary>
        /// Each of these view properties calls FindViewById on every access instead of caching the
        /// view, so they only return a view once SetContentView has run.
        /// </summary>
        public LinearLayout CustomStatusBar => FindViewById<LinearLayout>(Resource.Id.CustomStatusBar);

        public LinearLayout TopBar => FindViewById<LinearLayout>(Resource.Id.TopBar);

        public RelativeLayout DarkOverlay => FindViewById<RelativeLayout>(Resource.Id.DarkOverlay);

        public Button BackButton => FindViewById<Button>(Resource.Id.BackButton);

        private Button MenuButton => FindViewById<Button>(Resource.Id.MenuButton);

        public TextView NavigationTitle => FindViewById<TextView>(Resource.Id.NavigationTitle);

        /// <summary>
        /// Set to true in OnPause and to false in OnResume, so it reflects whether the activity is
        /// in the foreground.
        /// </summary>
        public bool Paused { get; private set; }

        /// <summary>
        /// Set by outside code. While it is true, OnBackPressed does nothing.
        /// </summary>
        public bool IsAnimating { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            // Runs before base.OnCreate so the fragment mappings are in place before the base
            // activity setup runs.
            RegisterFragments();

            SetContentView(Resource.Layout.view_navigation);
            SetUpStatusBar();

            base.OnCreate(bundle);
            // SetupMenu reads ViewModel.Configuration and binds to the view model, so it has to
            // come after base.OnCreate, where an MvvmCross activity receives its view model.
            SetupMenu();

            SupportFragmentManager.AddOnBackStackChangedListener(this);
            // The listener only fires when the stack changes, so it is called once here to set the
            // back button's starting visibility.
            OnBackStackChanged();

            // Shows or hides the dark overlay from the view model's loading flag. The converter is
            // passed true as its parameter.
            this
                .CreateBinding(DarkOverlay)
                .For(rl => rl.Visibility)
                .To(vm => vm.IsLoadingNotification)
                .WithConversion(new BoolVisibilityConverter(), true)
                .Apply();

            // The presenter is resolved from the container, and both handlers below return true to
            // report the hint as handled.
            var presenter = Mvx.IoCProvider.Resolve<IMvxAndroidViewPresenter>();

            // A welcome hint sends the user to the home page through the same command as the Home
            // menu item.
            presenter.AddPresentationHintHandler<ShowWelcomePresentationHint>(b =>
            {
                ViewModel.ShowHomeCommand.Execute(null);

                return Task.FromResult(true);
            });

            // A pop hint closes this whole activity, not a single fragment.
            presenter.AddPresentationHintHandler<MvxPopPresentationHint>(b =>
            {
                Close();

                return Task.FromResult(true);
            });

            // ShortcutManager and dynamic shortcuts exist only from API 25 (7.1), so older devices
            // skip this block.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.NMr1)
            {
                // On Nougart 7.1 and beyond we need to disable dynamic shortcuts when the user is out of OBVITRO/EDEH.

                var shortcutManager = (global::Android.Content.PM.ShortcutManager)GetSystemService(ShortcutService);
                var authenticationService = Mvx.IoCProvider.Resolve<IAuthenticationService>();
                var enrolContentAvailableService = Mvx.IoCProvider.Resolve<IEnrolContentAvailableService>();
                var obvitroContentAvailableService = Mvx.IoCProvider.Resolve<IObvitroContentAvailableService>();

                SetApplicationShortcutItems(shortcutManager, authenticationService, enrolContentAvailableService, obvitroContentAvailableService);
            }
        }

        /// <summary>
        /// Subscribes the shortcut rebuild to both services' Refreshed events, publishes the
        /// shortcuts once now, and clears them on sign-out. Each time this runs it adds new
        /// handlers.
        /// </summary>
        private void SetApplicationShortcutItems(
            ShortcutManager shortcutManager,
            IAuthenticationService authenticationService,
            IContentAvailableService enrolContentAvailableService,
            IContentAvailableService obvitroContentAvailableService)
        {
            // We are listening for a refresh from any of the content services that would indicate that
            // they have become enabled, disabled or their contents (looking for isRegulated) have changed.

            enrolContentAvailableService.Refreshed += (sender, args) => SetApplicationShortcutItems(shortcutManager, enrolContentAvailableService, obvitroContentAvailableService);
            // Every refresh rebuilds the whole shortcut list from scratch, so a service that stops
            // reporting content drops its shortcuts on the next refresh.
            obvitroContentAvailableService.Refreshed += (sender, args) => SetApplicationShortcutItems(shortcutManager, enrolContentAvailableService, obvitroContentAvailableService);

            SetApplicationShortcutItems(shortcutManager, enrolContentAvailableService, obvitroContentAvailableService);

            // After sign-out no dynamic shortcuts remain until a later refresh or a later OnCreate
            // publishes them again.
            authenticationService.SignedOut += (sender, args) => shortcutManager.RemoveAllDynamicShortcuts();
        }

        /// <summary>
        /// Bookings is always published. The three early-learning shortcuts are added only while
        /// the OBVITRO content service reports content, so the list holds either one or four items.
        /// The enrol service parameter is not read here.
        /// </summary>
        private void SetApplicationShortcutItems(ShortcutManager shortcutManager, IContentAvailableService enrolContentAvailableService, IContentAvailableService obvitroContentAvailableService)
        {
            // The list therefore holds either one item or four.
            var applicationShortcut = new List<ShortcutInfo>();
            applicationShortcut.AddRange(new[] {GetApplicationShortcutItem("Bookings", Resource.Drawable.icon_bookings)});

            if (obvitroContentAvailableService.ContentAvailable)
            {
                applicationShortcut.AddRange(new[]
                    {
                        GetApplicationShortcutItem("DailyJournals", Resource.Drawable.icon_childobservation),
                        GetApplicationShortcutItem("Observations", Resource.Drawable.icon_observations),
                        GetApplicationShortcutItem("Images", Resource.Drawable.icon_galleryitem)
                    });
            }

            // SetDynamicShortcuts replaces the app's whole set of dynamic shortcuts, so shortcuts
            // left out of this list are removed.
            shortcutManager.SetDynamicShortcuts(applicationShortcut);
        }

        /// <summary>
        /// The type string is both the shortcut ID and, after Humanizer, its label. For example,
        /// "DailyJournals" becomes "Daily Journals" for both the short and long label.
        /// </summary>
        private ShortcutInfo GetApplicationShortcutItem(string type, int resourceId)
        {
            var shortCutItem = new ShortcutInfo.Builder(this, type);
            shortCutItem.SetShortLabel(type.Humanize(LetterCasing.Title));
            shortCutItem.SetLongLabel(type.Humanize(LetterCasing.Title));
            shortCutItem.SetIcon(Icon.CreateWithResource(this, resourceId));

            // The shortcut always launches the splash screen as a main launcher entry. ClearTop
            // with SingleTop reuses a running instance of it and removes activities stacked above
            // it.
            var intent = new Intent(this, typeof(SplashScreenActivity));
            intent.AddCategory(Intent.CategoryLauncher);
            intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            intent.SetAction(Intent.ActionMain);

            // The type travels in a PersistableBundle under the key "type", and the bundle is
            // stored in the intent extra "shortcut", so the launched activity can tell which
            // shortcut was tapped.
            var bundle = new PersistableBundle();
            bundle.PutString("type", type);
            intent.PutExtra("shortcut", bundle);

            shortCutItem.SetIntent(intent);

            return shortCutItem.Build();
        }

        protected override void OnResume()
        {
            Paused = false;
            base.OnResume();
        }

        protected override void OnPause()
        {
            Paused = true;
            base.OnPause();
        }

        private void SetUpStatusBar()
        {
            // GetIdentifier returns 0 when the platform has no such dimension, and the check below
            // then skips the whole setup.
            int resourceId = Resources.GetIdentifier("status_bar_height", "dimen", "android");

            // With a translucent status bar the content draws under the system bar, so the custom
            // strip is sized to the real bar height to push the top bar below it.
            if (resourceId > 0 && Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                int statusBarHeight = Resources.GetDimensionPixelSize(resourceId);
                CustomStatusBar.LayoutParameters.Height = statusBarHeight; // Quick fix to set height on statusbar to match OS
                Window.AddFlags(WindowManagerFlags.TranslucentStatus);
                // A black window background sits behind the translucent bar. OnDestroy turns this
                // back to white and clears the flag.
                Window.SetBackgroundDrawable(new ColorDrawable(Color.Black));
            }
        }

        /// <summary>
        /// Proxies the view model's loading flag. It reads false while there is no view model, and
        /// a set is ignored in that case.
        /// </summary>
        public bool IsLoadingNotification
        {
            get
            {
                return ViewModel?.IsLoadingNotification ?? false;
            }

            set
            {
                if (ViewModel != null)
                {
                    ViewModel.IsLoadingNotification = value;
                }
            }
        }

        /// <summary>
        /// Safe to call before the menu exists, and does nothing when the menu is already closed.
        /// </summary>
        public void CloseDrawer()
        {
            if (ResideMenu != null && ResideMenu.IsOpened)
            {
                ResideMenu.CloseMenu();
            }
        }

        /// <summary>
        /// Hides the menu button and sets BlockMenu on the side menu. It assumes SetupMenu has
        /// already created the menu.
        /// </summary>
        public void BlockAccessToMenu()
        {
            MenuButton.Visibility = ViewStates.Gone;
            ResideMenu.BlockMenu = true;
        }

        public void AllowAccessToMenu()
        {
            MenuButton.Visibility = ViewStates.Visible;
            ResideMenu.BlockMenu = false;
        }

        /// <summary>
        /// Makes the title and back button visible and fully opaque again and leaves fullscreen
        /// mode. The back button is shown here even when the back stack is empty.
        /// </summary>
        public void BackToNormal()
        {
            NavigationTitle.Visibility = ViewStates.Visible;
            NavigationTitle.Alpha = 1;
            BackButton.Visibility = ViewStates.Visible;
            BackButton.Alpha = 1;
            Window.ClearFlags(WindowManagerFlags.Fullscreen);
        }

        private void SetupMenu()
        {
            // The menu has to be attached to the activity before items are added to it.
            ResideMenu = new ResideMenu(this);
            ResideMenu.SetBackground(Resource.Drawable.menu_background);
            ResideMenu.AttachToActivity(this);
            ResideMenu.SetScaleValue();

            ItemHome = new ResideMenuItem(this, FontAwesome.Home, DrawerViewModelResources.Home);
            ItemCasualBookings = new ResideMenuItem(this, FontAwesome.Calendar, DrawerViewModelResources.Bookings);
            ItemJournals = new ResideMenuItem(this, FontAwesome.Book, DrawerViewModelResources.DailyJournals);
            ItemObservations = new ResideMenuItem(this, FontAwesome.Eye, DrawerViewModelResources.Observations);
            ItemImages = new ResideMenuItem(this, FontAwesome.Picture, DrawerViewModelResources.Images);
            ItemContacts = new ResideMenuItem(this, FontAwesome.Group, DrawerViewModelResources.Contacts);
            ItemPaymentDetails = new ResideMenuItem(this, FontAwesome.CreditCard, DrawerViewModelResources.PaymentDetails);
            ItemCentres = new ResideMenuItem(this, FontAwesome.StoreAlt, DrawerViewModelResources.Centres);
            ItemSettings = new ResideMenuItem(this, FontAwesome.Cog, DrawerViewModelResources.Settings);
            ItemSignOut = new ResideMenuItem(this, FontAwesome.SignOut, DrawerViewModelResources.SignOut);

            // Items are added in sections (Home, Enrol, Obvitro, Shared), and all of them open
            // from the right.
            ResideMenu.AddMenuItem(ItemHome, ResideMenu.MenuSection.Home, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemCasualBookings, ResideMenu.MenuSection.Enrol, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemJournals, ResideMenu.MenuSection.Obvitro, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemObservations, ResideMenu.MenuSection.Obvitro, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemImages, ResideMenu.MenuSection.Obvitro, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemContacts, ResideMenu.MenuSection.Shared, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemPaymentDetails, ResideMenu.MenuSection.Shared, ResideMenu.Direction.Right);

            // The centres entry appears only when this feature toggle is on, but its command
            // binding below is set up either way.
            if (ViewModel.Configuration.FeatureToggles.ViewListOfCentres)
            ResideMenu.AddMenuItem(ItemCentres, ResideMenu.MenuSection.Shared, ResideMenu.Direction.Right);

            ResideMenu.AddMenuItem(ItemSettings, ResideMenu.MenuSection.Shared, ResideMenu.Direction.Right);
            ResideMenu.AddMenuItem(ItemSignOut, ResideMenu.MenuSection.Shared, ResideMenu.Direction.Right);

            var nullableVisibilityConverter = new NullableVisibilityConverter();

            var bindingSet = this.CreateBindingSet<DrawerView, DrawerViewModel>();
            bindingSet.Bind(ItemHome).For(x => x.ActivityCommand).To(vm => vm.ShowHomeCommand);
            bindingSet.Bind(ItemCasualBookings).For(x => x.ActivityCommand).To(vm => vm.ShowSessionsCommand);
            bindingSet.Bind(ItemJournals).For(x => x.ActivityCommand).To(vm => vm.ShowDailyJournalsCommand);
            // For the three counted items, the detail text shows the filtered count. Its
            // visibility and the progress bar's visibility use the same converter on the same
            // value, and differ only in the true parameter passed for the text.
            bindingSet.Bind(ItemJournals.DetailTextView).To(vm => vm.FilteredDailyJournalsCount);
            bindingSet.Bind(ItemJournals.DetailTextView).For(tv => tv.Visibility).To(vm => vm.FilteredDailyJournalsCount)
                .WithConversion(nullableVisibilityConverter, true);
            bindingSet.Bind(ItemJournals.ProgressBar).For(pb => pb.Visibility).To(vm => vm.FilteredDailyJournalsCount)
                .WithConversion(nullableVisibilityConverter);

            bindingSet.Bind(ItemObservations).For(x => x.ActivityCommand).To(vm => vm.ShowObservationsCommand);
            bindingSet.Bind(ItemObservations.DetailTextView).To(vm => vm.FilteredObservationsCount);
            bindingSet.Bind(ItemObservations.DetailTextView).For(tv => tv.Visibility).To(vm => vm.FilteredObservationsCount)
                .WithConversion(nullableVisibilityConverter, true);
            bindingSet.Bind(ItemObservations.ProgressBar).For(pb => pb.Visibility).To(vm => vm.FilteredObservationsCount)
                .WithConversion(nullableVisibilityConverter);

            bindingSet.Bind(ItemImages).For(x => x.ActivityCommand).To(vm => vm.ShowImagesCommand);
            bindingSet.Bind(ItemImages.DetailTextView).To(vm => vm.FilteredImagesCount);
            bindingSet.Bind(ItemImages.DetailTextView).For(tv => tv.Visibility).To(vm => vm.FilteredImagesCount)
                .WithConversion(nullableVisibilityConverter, true);
            bindingSet.Bind(ItemImages.ProgressBar).For(pb => pb.Visibility).To(vm => vm.FilteredImagesCount)
                .WithConversion(nullableVisibilityConverter);
            bindingSet.Bind(ItemSettings).For(x => x.ActivityCommand).To(vm => vm.ShowSettingsCommand);
            bindingSet.Bind(ItemContacts).For(x => x.ActivityCommand).To(vm => vm.ShowContactsCommand);
            bindingSet.Bind(ItemPaymentDetails).For(x => x.ActivityCommand).To(vm => vm.ShowPaymentDetailsCommand);
            bindingSet.Bind(ItemCentres).For(x => x.ActivityCommand).To(vm => vm.ShowCentreDetailListingCommand);
            bindingSet.Bind(ItemSignOut).For(x => x.ActivityCommand).To(vm => vm.SignOutCommand);
            // None of the bindings declared above take effect until Apply is called.
            bindingSet.Apply();

            // The on-screen back button goes through OnBackPressed, so it is subject to the same
            // loading and animation guards as the hardware key.
            BackButton.Click += (s, e) => OnBackPressed();
            BackButton.Awesomify(FontAwesome.AngleLeft);

            MenuButton.Click += (s, e) => ResideMenu.OpenMenu(ResideMenu.Direction.Right);
            MenuButton.Awesomify(FontAwesome.Bars);
        }

        public override bool OnKeyDown(Keycode keyCode, KeyEvent e)
        {
            // Back closes an open menu and consumes the key. When the menu is closed, the key
            // falls through to the base class and then to OnBackPressed.
            if (keyCode == Keycode.Back && ResideMenu.IsOpened)
            {
                ResideMenu.CloseMenu();

                return true;
            }
            else if (keyCode == Keycode.Menu && !IsLoadingNotification)
            {
                if (ResideMenu.IsOpened)
                {
                    ResideMenu.CloseMenu();
                }
                else
                {
                    ResideMenu.OpenMenu(ResideMenu.Direction.Right);
                }

                return true;
            }

            return base.OnKeyDown(keyCode, e);
        }

        // The default physical back button of your mobile phone
        public override void OnBackPressed()
        {
            // Back is ignored entirely while loading or during an animation, so a press is never
            // queued.
            if (IsLoadingNotification || IsAnimating)
                return;

            // A nonzero back stack pops the current fragment from the main container. With an
            // empty stack the base class handles back, which normally finishes the activity.
            if (SupportFragmentManager.BackStackEntryCount != 0)
            {
                CloseCurrentFragment(Resource.Id.MainFragmentContainer);
            }
            else
            {
                base.OnBackPressed();
            }
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            // Unlike the restore step, this reads ResideMenu without a null check.
            outState.PutBoolean(IsMenuOpenedKey, ResideMenu.IsOpened);
        }

        protected override void OnRestoreInstanceState(Bundle savedInstanceState)
        {
            base.OnRestoreInstanceState(savedInstanceState);

            // Reopens the menu after an activity recreation if it was open when the state was
            // saved.
            if (ResideMenu != null && savedInstanceState.GetBoolean(IsMenuOpenedKey))
            {
                ResideMenu.OpenMenu(ResideMenu.Direction.Right);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Undoes the window changes from SetUpStatusBar, setting the background to white even
            // on devices where they were never applied.
            Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
            Window.SetBackgroundDrawable(new ColorDrawable(Color.White));
        }

        private void RegisterFragments()
        {
            try
            {
                // Each lookup entry maps to a fragment type, and its view model is the single
                // generic argument of that type's base class. For example, a fragment deriving
                // from a base class of FooViewModel is registered against FooViewModel, using the
                // fragment type's own name as the third argument.
                var fragmentTypeLookup = Mvx.IoCProvider.Resolve<IFragmentTypeLookup>();

                foreach (var fragmentType in fragmentTypeLookup.GetFragmentsDictionary())
                {
                    var viewModelGenericType = fragmentType.Value.BaseType.GetGenericArguments();
                    // Single throws when the base class has zero or several generic arguments, and
                    // a non-generic base class yields an empty array.
                    RegisterFragment(fragmentType.Value, viewModelGenericType.Single(), fragmentType.Value.Name);
                }
            }
            catch (Exception)
            {
                // Any failure, whether resolving the lookup or reading a fragment's type, restarts
                // the app at the splash screen and finishes this activity.
                StartActivity(typeof(SplashScreenActivity));
                Finish();
            }
        }

        public void OnBackStackChanged()
        {
            // Hides the back button when the back stack is empty and shows it when at least one
            // fragment can be popped.
            BackButton.Visibility = SupportFragmentManager.BackStackEntryCount == 0 ? ViewStates.Gone : ViewStates.Visible;
        }
    }
}
