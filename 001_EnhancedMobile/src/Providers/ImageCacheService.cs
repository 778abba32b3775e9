/*
 * Caches image bytes as files under an Images folder, with one subfolder per size and id, and
 * returns file URIs for them. SetCachedImageAsync inspects the bytes to choose a .gif, .jpg or
 * .png file name, then writes the file while holding a semaphore so that only one write runs at a
 * time. GetCachedImage returns whatever file that subfolder holds. Signing out deletes the whole
 * cache folder.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Forms.Contracts;
using MvvmCross.Plugin.File;

namespace Enhanced.Mobile.Providers
{
    internal sealed class ImageCacheService : IImageCacheService
    {
        private const string ImagesFolderPath = "Images";

        public ImageCacheService(IAuthenticationService authenticationService, IMvxFileStore fileStore, IMvxFileStoreAsync fileStoreAsync)
        {
            _fileStore = fileStore;
            _fileStoreAsync = fileStoreAsync;

            _fileStore.EnsureFolderExists(ImagesFolderPath);

            // Errors while deleting the folder are swallowed, so sign-out goes on even if the
            // cache cannot be removed.
            authenticationService.SignedOut += (sender, eventArgs) => TryDeleteFolder(ImagesFolderPath);
        }

        /// <summary>
        /// Returns null when the image has no cached file. Otherwise it returns the native path as
        /// an absolute URI with the query loadedSynchronously, which the URI returned by
        /// SetCachedImageAsync does not carry.
        /// </summary>
        public Uri GetCachedImage(int imageId, string imageSize)
        {
            var imagePath = GetImagePath(imageId, imageSize);
            if (imagePath == null)
            {
                return null;
            }

            var nativePath = _fileStore.NativePath(imagePath);
            var uriBuilder = new UriBuilder(new Uri(nativePath, UriKind.Absolute)) { Query = "loadedSynchronously" };

            return uriBuilder.Uri;
        }

        public async Task<Uri> SetCachedImageAsync(int imageId, string imageSize, byte[] imageContents, CancellationToken cancellationToken)
        {
            // The path is worked out before the semaphore is taken, so unrecognised contents throw
            // ArgumentOutOfRangeException without waiting and without writing a file.
            var imagePath = GetImagePath(imageId, imageSize, imageContents);
            // The token can also cancel this wait; that exception is raised before the try, so the
            // finally block does not run and Release is not called.
            await _semaphoreSlim.WaitAsync(cancellationToken);
            try
            {
                await _fileStoreAsync.WriteFileAsync(imagePath, imageContents, cancellationToken);

                var nativePath = _fileStore.NativePath(imagePath);
                return new Uri(nativePath, UriKind.Absolute);
            }
            catch
            {
                // A failed or cancelled write may leave a partial file that GetCachedImage would
                // later return, so the file is removed before the exception is rethrown.
                TryDeleteFile(imagePath);
                throw;
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        private void TryDeleteFile(string filePath)
        {
            try
            {
                _fileStore.DeleteFile(filePath);
            }
            catch
            {
            }
        }

        private void TryDeleteFolder(string folderPath)
        {
            try
            {
                _fileStore.DeleteFolder(folderPath, recursive: true);
            }
            catch
            {
            }
        }

        /// <summary>
        /// With contents, picks the file name from the leading bytes, and for JPEG from the last
        /// two bytes as well; anything else throws ArgumentOutOfRangeException. Without contents,
        /// returns the first file in the folder, or null if there is none. For id 42 and size
        /// "thumb", the folder is Images combined with "thumb-42", holding for example
        /// imageContents.png.
        /// </summary>
        private string GetImagePath(int imageId, string imageSize, byte[] imageContents = null)
        {
            var folderPath = _fileStore.PathCombine(ImagesFolderPath, $"{imageSize}-{imageId}");
            // This runs on lookups too, so a cache miss still leaves an empty subfolder behind.
            _fileStore.EnsureFolderExists(folderPath);

            if (imageContents != null)
            {
                if (imageContents[0] == 0x47 && // G
                    imageContents[1] == 0x49 && // I
                    imageContents[2] == 0x46 && // F
                    imageContents[3] == 0x38)   // 8
                {
                    return _fileStore.PathCombine(folderPath, "imageContents.gif");
                }

                if (imageContents[0] == 0xFF &&                         // A SOI marker
                    imageContents[1] == 0xD8 &&                         // A SOI marker
                    imageContents[imageContents.Length - 2] == 0xFF &&  // A EOI marker
                    imageContents[imageContents.Length - 1] == 0xD9)    // A EOI marker
                {
                    return _fileStore.PathCombine(folderPath, "imageContents.jpg");
                }

                if (imageContents[0] == 0x89 && // A PNG signature
                    imageContents[1] == 0x50 && // A PNG signature
                    imageContents[2] == 0x4E && // A PNG signature
                    imageContents[3] == 0x47 && // A PNG signature
                    imageContents[4] == 0x0D && // A PNG signature
                    imageContents[5] == 0x0A && // A PNG signature
                    imageContents[6] == 0x1A && // A PNG signature
                    imageContents[7] == 0x0A)   // A PNG signature
                {
                    return _fileStore.PathCombine(folderPath, "imageContents.png");
                }

                throw new ArgumentOutOfRangeException(nameof(imageContents));
            }

            if (_fileStore.FolderExists(folderPath))
            {
                var fileName = _fileStore.GetFilesIn(folderPath).FirstOrDefault();
                if (fileName != null)
                {
                    return _fileStore.PathCombine(folderPath, fileName);
                }
            }

            return null;
        }

        private readonly IMvxFileStore _fileStore;
        private readonly IMvxFileStoreAsync _fileStoreAsync;
        /// <summary>
        /// An initial count of 1 makes this a one-at-a-time lock for SetCachedImageAsync.
        /// </summary>
        private readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1);
    }
}
