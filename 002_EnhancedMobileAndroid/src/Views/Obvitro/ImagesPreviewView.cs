/*
 * Shows full-screen images in a swipeable pager. The user can tap to toggle the surrounding
 * chrome, share the current image, or copy it into the public Downloads folder. The pager index
 * picks the image view model that both share and download act on. A download waits for the storage
 * permission, copies the file, and then has the media scanner index it. The scan callback posts a
 * notification that opens the saved image. Whether the buttons are shown is kept across recreation
 * through the saved-state bundle.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Enhanced.Mobile.Android.Infrastructure;
using Enhanced.Mobile.Android.Controls;
using Enhanced.Mobile.Android.Controls.Adapters;
using Enhanced.Mobile.Android.Views.Base;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.ViewModels.Obvitro;
using Java.IO;
using MvvmCross;
using Environment = Android.OS.Environment;

namespace Enhanced.Mobile.Android.Views.Obvitro
{
    [Register("enhanced.mobile.android.views.obvitro.ImagesPreviewView")]
    public class ImagesPreviewView : BaseFragment<ImagesPreviewViewModel>, ViewPager.IOnPageChangeListener, View.IOnClickListener, MediaScannerConnection.IOnScanCompletedListener
    {
        /// <summary>
        /// nameof yields the string "_buttonsShownKey", which serves as the saved-state bundle key
        /// for _buttonsShown.
        /// </summary>
        private string _buttonsShownKey = nameof(_buttonsShownKey);
        /// <summary>
        /// True while the title, back button and action buttons are visible. Tap toggles flip it,
        /// and it is written to and read from saved state.
        /// </summary>
        private bool _buttonsShown;
        private ImagePagerAdapter _adapter;
        private readonly Random _randomNumberGenerator = new Random();

        /// <summary>
        /// Request code that OnRequestPermissionsResult matches to recognise the reply to the
        /// storage permission request made by a download click.
        /// </summary>
        private const int RequestWriteExternalStorage = 123;

        private ViewPager ViewPager => View.FindViewById<ViewPager>(Resource.Id.images_source_viewpager);
        protected override int FragmentId => Resource.Layout.obvitro_images_preview_fragment;
        private Button ShareButton => View.FindViewById<Button>(Resource.Id.share_button);
        private Button DownloadButton => View.FindViewById<Button>(Resource.Id.download_button);
        public override bool HasAccessToMenu => false;
        public override int TintColor => unchecked((int)Color.Black);

        protected override void AdditionalSetup(Bundle savedInstanceState)
        {
            FontAwesomeManager.Awesomify(ShareButton, FontAwesome.Share);
            ShareButton.Click += OnShareButtonClick;

            FontAwesomeManager.Awesomify(DownloadButton, FontAwesome.Download);
            DownloadButton.Click += OnDownloadButtonClick;

            _adapter = new ImagePagerAdapter(Context, ChildFragmentManager, ViewModel.ImageViewModels);

            // The current item is set before the page-change listener is registered, so no
            // callback fires for the initial page. The explicit OnPageSelected call below writes
            // the first "n of m" title instead.
            ViewPager.Adapter = _adapter.Adapter;
            ViewPager.CurrentItem = ViewModel.SelectedIndex;
            ViewPager.SetOnClickListener(this);
            ViewPager.AddOnPageChangeListener(this);
            OnPageSelected(ViewModel.SelectedIndex);

            // A fresh start has no bundle, so the buttons default to shown. On recreation, hidden
            // chrome is restored at once without animation.
            _buttonsShown = savedInstanceState?.GetBoolean(_buttonsShownKey) ?? true;
            if (!_buttonsShown)
            {
                // The title is only made invisible, not gone, so it keeps its layout space. The
                // other three views are removed from layout.
                Hide(Drawer.NavigationTitle, false);
                Hide(Drawer.BackButton);
                Hide(ShareButton);
                Hide(DownloadButton);
                Drawer.Window.AddFlags(WindowManagerFlags.Fullscreen);
            }
        }

        /// <summary>
        /// Empty on purpose, so nothing is bound here. The view reads the view model directly in
        /// AdditionalSetup.
        /// </summary>
        protected override void ApplyBindingSet()
        {
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutBoolean(_buttonsShownKey, _buttonsShown);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after base teardown so the drawer can reset after this fragment has hidden its
            // title and back button or set the window fullscreen.
            Drawer.BackToNormal();
        }

        private void OnShareButtonClick(object sender, EventArgs args)
        {
            var selectedImageViewModel = ViewModel.ImageViewModels[ViewPager.CurrentItem];
            // An image with no local URI cannot be shared, so the tap does nothing.
            if (selectedImageViewModel.ImageUri == null)
            {
                return;
            }

            var fileLocation = new Java.IO.File(selectedImageViewModel.ImageUri.AbsolutePath);
            // The authority is the package name plus ".fileprovider". A content URI is needed
            // because file paths cannot be handed to other apps directly.
            var imageUri = FileProvider.GetUriForFile(Activity, $"{(global::Android.App.Application.Context.PackageName)}.fileprovider", fileLocation);

            var intent = new Intent(Intent.ActionSend);
            intent.SetType("image/*");
            intent.PutExtra(Intent.ExtraStream, imageUri);
            // Lets the receiving app read the content URI without holding storage permission
            // itself.
            intent.AddFlags(ActivityFlags.GrantReadUriPermission);
            StartActivity(Intent.CreateChooser(intent, "Share image to:"));
        }

        private void OnDownloadButtonClick(object sender, EventArgs args)
        {
            // Without write permission the copy does not happen now. It resumes from
            // OnRequestPermissionsResult once the user grants the permission.
            if (ContextCompat.CheckSelfPermission(Activity, global::Android.Manifest.Permission.WriteExternalStorage) != Permission.Granted)
            {
                RequestPermissions(new[] { global::Android.Manifest.Permission.WriteExternalStorage }, RequestWriteExternalStorage);
                return;
            }

            OnDownloadButtonClickInternal();
        }

        public override async void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == RequestWriteExternalStorage)
            {
                // Only the first result is checked, since a single permission was requested. An
                // empty array, returned when the request is interrupted, falls through to the
                // denial alert.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    OnDownloadButtonClickInternal();
                }
                else
                {
                    await Mvx.IoCProvider.Resolve<IUserInteraction>().AlertAsync("Media access is required to download pictures to your device.", "Permission denied");
                }
            }
            else
            {
                // Replies to any other request code are passed to the base class.
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }

        private async void OnDownloadButtonClickInternal()
        {
            var selectedImageViewModel = ViewModel.ImageViewModels[ViewPager.CurrentItem];
            if (selectedImageViewModel.ImageUri == null)
            {
                return;
            }

            var downloadsAbsolutePath = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath;

            Java.IO.File localImageFileName;
            // Picks names such as Image-4821.jpg from numbers 0 to 9999 and retries until the name
            // is not already taken in Downloads.
            do
            {
                var randomNumber = _randomNumberGenerator.Next(10000);
                var fileName = $"Image-{randomNumber}.jpg";
                localImageFileName = new Java.IO.File(downloadsAbsolutePath, fileName);
            } while (localImageFileName.Exists());

            try
            {
                localImageFileName.CreateNewFile();
                using (var fileInputStream = new FileInputStream(selectedImageViewModel.ImageUri.AbsolutePath))
                using (var fileOutputStream = new FileOutputStream(localImageFileName))
                {
                    var buffer = new byte[1024];
                    int length;
                    // Copies in 1 KB chunks. Read returns -1 at end of stream, which ends the
                    // loop.
                    while ((length = fileInputStream.Read(buffer)) > 0)
                    {
                        fileOutputStream.Write(buffer, 0, length);
                    }

                    fileInputStream.Close();
                    fileOutputStream.Flush();
                    fileOutputStream.Close();
                }

                // This fragment is the scan listener, so OnScanCompleted runs once the new file
                // has been indexed and has a media URI.
                MediaScannerConnection.ScanFile(Activity, new string[] { localImageFileName.AbsolutePath }, new string[] { "image/*" }, this);
            }
            catch (System.Exception ex)
            {
                // Any failure while creating or copying the file is shown to the user first, then
                // passed to the exception service.
                await Mvx.IoCProvider.Resolve<IUserInteraction>().AlertAsync(ex.Message, "Error while saving file");
                await Mvx.IoCProvider.Resolve<Forms.Contracts.IExceptionService>().HandleExceptionAsync(ex);
            }
        }

        public void OnScanCompleted(string path, global::Android.Net.Uri uri)
        {
            var builder = new global::Android.Support.V4.App.NotificationCompat.Builder(Activity);
            // The last path segment gives the file name, for example ".../Download/Image-4821.jpg"
            // gives "Image-4821.jpg".
            var splittedPath = path.Split('/');
            builder.SetSmallIcon(Resource.Drawable.ic_file_download_black_24dp);
            builder.SetContentTitle("File downloaded:");
            builder.SetContentText($"Open image: {splittedPath[splittedPath.Length - 1]}");
            builder.SetAutoCancel(true);
            var intent = new Intent(Intent.ActionView);
            intent.SetDataAndType(uri, "image/*");
            // Tapping the notification opens the scanned media URI in an image viewer. OneShot
            // lets the pending intent be used once.
            builder.SetContentIntent(PendingIntent.GetActivity(Activity, 0, intent, PendingIntentFlags.OneShot));
            var manager = global::Android.App.Application.Context.GetSystemService(global::Android.Content.Context.NotificationService) as NotificationManager;
            // The path's hash is the notification id, so a later notification for the same path
            // replaces the earlier one.
            manager.Notify(path.GetHashCode(), builder.Build());
        }

        public void OnClick(View v)
        {
            // Ignores taps while a toggle is still running. The flag is cleared in the animation
            // end actions.
            if (Drawer.IsAnimating)
            {
                return;
            }

            Drawer.IsAnimating = true;

            // The fullscreen flag is set when hiding and cleared when showing, always the opposite
            // of the state before the tap.
            if (_buttonsShown)
            {
                Drawer.Window.AddFlags(WindowManagerFlags.Fullscreen);
            }
            else
            {
                Drawer.Window.ClearFlags(WindowManagerFlags.Fullscreen);
            }

            AnimateToggleVisibility(Drawer.NavigationTitle, false);
            AnimateToggleVisibility(Drawer.BackButton);
            AnimateToggleVisibility(ShareButton);
            AnimateToggleVisibility(DownloadButton);

            _buttonsShown = !_buttonsShown;
        }

        private void AnimateToggleVisibility(View view, bool hideCompletely = true)
        {
            // The direction comes from the view's current visibility. A visible view fades out
            // over 500 ms, and any other view fades in.
            var isForHidding = view.Visibility == ViewStates.Visible;
            var animator = view.Animate();
            animator.SetDuration(500);
            animator.Alpha(isForHidding ? 0 : 1);
            animator.WithEndAction(new Java.Lang.Runnable(() =>
            {
                // A view faded out ends as Gone, or Invisible when hideCompletely is false. A view
                // faded in ends as Visible.
                view.Visibility = isForHidding && hideCompletely ? ViewStates.Gone : isForHidding ? ViewStates.Invisible : ViewStates.Visible;
                Drawer.IsAnimating = false;
            }));
            animator.Start();
        }

        private static void Hide(View view, bool hideCompletely = true)
        {
            // Alpha is zeroed as well as visibility, so a later AnimateToggleVisibility fades the
            // view in from 0 to 1.
            view.Alpha = 0;
            view.Visibility = hideCompletely ? ViewStates.Gone : ViewStates.Invisible;
        }

        public void OnPageSelected(int position)
        {
            // Reads the pager's current item instead of the position argument and shows it
            // 1-based, for example index 2 of 10 items gives "3 of 10".
            var selectedIndex = ViewPager.CurrentItem + 1;
            var numberOfItems = _adapter.Count;
            var text = $"{selectedIndex} of {numberOfItems}";
            Drawer.NavigationTitle.SetText(text, TextView.BufferType.Normal);
        }

        /// <summary>
        /// Required by the page-change listener interface. Only page selection is handled.
        /// </summary>
        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }
    }
}
