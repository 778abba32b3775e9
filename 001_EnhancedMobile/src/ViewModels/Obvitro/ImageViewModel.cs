/*
 * Resolves a displayable local Uri for one image, fetching and caching the image bytes the first
 * time ImageUri is read. Prepare copies the navigation parameters in. The ImageUri getter then
 * asks the image cache and, on a miss, starts a download. Downloads pass through a limit of four
 * concurrent requests shared across instances and a retry loop with doubling delays. A successful
 * download stores the bytes through the cache service and pushes the resulting Uri back through
 * the ImageUri setter, whose change notification makes bindings read the property again.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Enhanced.Mobile.Contracts;
using Enhanced.Mobile.Extensions;
using Enhanced.Mobile.Forms.Contracts;
using MvvmCross;
using MvvmCross.Logging;

namespace Enhanced.Mobile.ViewModels.Obvitro
{
    public sealed class ImageViewModel : InitializeViewModel<ImageViewModel.Parameters>
    {
        public class Parameters
        {
            public int ImageId { get; set; }
            public DateTimeOffset Date { get; set; }
            public ConverterSize Size { get; set; }
        }

        public enum ConverterSize
        {
            Small,
            Medium,
            Large,
            XLarge,
        }
        
        /// <summary>
        /// Static, so the limit of four concurrent downloads is shared by every ImageViewModel
        /// instance rather than held per view model.
        /// </summary>
        private static readonly SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(4);
        private readonly IAuthenticationService _authenticationService;
        private readonly IEndpointService _endpointService;
        private readonly IHttpService _httpService;
        private readonly IImageCacheService _imageCacheService;
        private readonly IMvxLog _log;
        
        private Uri _imageUri;
        /// <summary>
        /// Holds the in-flight lookup between reads of ImageUri, so reading it repeatedly while a
        /// download runs does not start another one.
        /// </summary>
        private Task<Uri> _imageUriTask;
        private int _imageId;
        private DateTimeOffset _date;
        private ConverterSize _size;

        /// <summary>
        /// Services are resolved from the container instead of arriving as constructor parameters,
        /// which lets other view models create this class with new and then call Prepare.
        /// </summary>
        public ImageViewModel()
        {
            _authenticationService = Mvx.IoCProvider.Resolve<IAuthenticationService>();
            _endpointService = Mvx.IoCProvider.Resolve<IEndpointService>();
            _httpService = Mvx.IoCProvider.Resolve<IHttpService>();
            _log = Mvx.IoCProvider.Resolve<IMvxLogProvider>().GetLogFor<ImageViewModel>();
            _imageCacheService = Mvx.IoCProvider.Resolve<IImageCacheService>();
        }

        public int ImageId
        {
            get => _imageId;
            private set
            {
                if (_imageId == value) return;
                _imageId = value;
                // The image Uri depends on ImageId, so bindings are also told to re-read ImageUri.
                RaisePropertyChanged(() => ImageUri);
                RaisePropertyChanged(() => ImageId);
            }
        }

        public DateTimeOffset Date
        {
            get => _date;
            private set
            {
                if (_date == value) return;
                _date = value;
                RaisePropertyChanged(() => Date);
            }
        }

        public ConverterSize Size
        {
            get => _size;
            private set
            {
                if (_size == value) return;
                _size = value;
                RaisePropertyChanged(() => Size);
            }
        }

        public Uri ImageUri
        {
            get
            {
                // With no Uri yet and a positive id, the first read starts a lookup and returns
                // null until it completes; a lookup that is already finished, such as a cache hit
                // wrapped by Task.FromResult, is used on the same read.
                if (_imageUri == null && ImageId > 0)
                {
                    // The lookup asks for the "Large" size; the callback assigns ImageUri through
                    // its setter, which notifies bindings when a download finishes later.
                    if (_imageUriTask == null) _imageUriTask = GetImageUriTask("Large", u => ImageUri = u);

                    if (_imageUriTask.Status != TaskStatus.RanToCompletion) return default;

                    // A completed lookup that produced null leaves _imageUri null and clears the
                    // task, so the next read starts another lookup.
                    _imageUri = _imageUriTask.Result;
                    _imageUriTask = null;
                }

                return _imageUri;
            }
            private set
            {
                if (_imageUri == value) return;
                _imageUri = value;
                RaisePropertyChanged(() => ImageUri);
            }
        }

        public override void Prepare(Parameters parameters)
        {
            ImageId = parameters.ImageId;
            Date = parameters.Date;
            Size = parameters.Size;
        }
        
        private Task<Uri> GetImageUriTask(string imageSize, Action<Uri> successAction)
        {
            // If we already have the cached image Uri then return it
            var result = _imageCacheService.GetCachedImage(ImageId, imageSize);
            // A cache hit comes back as an already completed task, so the getter can use it at
            // once and the callback is never invoked.
            return result != null ? Task.FromResult(result) : GetImageUriAsync(imageSize, successAction);
        }

        private async Task<Uri> GetImageUriAsync(string imageSize, Action<Uri> successAction)
        {
            return await _authenticationService.ExecuteWithCancellationTokenAsync(async cancellationToken =>
            {
                // The wait sits outside the try, so a cancellation while waiting does not release
                // a slot that was never taken.
                await SemaphoreSlim.WaitAsync(cancellationToken);
                try
                {
                    return await SynchronisedGetImageUriAsync(imageSize, successAction, cancellationToken);
                }
                finally
                {
                    SemaphoreSlim.Release();
                }
            });
        }

        // Asyncronously called on multiple threads to request multiple images. Be thread safe when using this
        private async Task<Uri> SynchronisedGetImageUriAsync(string imageSize, Action<Uri> successAction, CancellationToken cancellationToken)
        {
            // Delays run 1000, 2000, 4000, 8000, 16000 and 32000 ms; after the sixth failed
            // attempt and its 32000 ms wait the value reaches 64000 and the loop ends, giving six
            // attempts in all.
            var millisecondsDelay = 1000;
            try
            {
                do
                {
                    try
                    {
                        var imagesUri = new Uri(_endpointService.WebUIUri, "api/Images");
                        // The image id and size name go out as request parameters; the returned
                        // bytes are handed to the cache, which yields the Uri to display.
                        var bytes = await _httpService.GetOctetStreamAsync(imagesUri.ToString(), new {imageId = ImageId, size = imageSize}, true, cancellationToken);
                        var resizedImageUri = await _imageCacheService.SetCachedImageAsync(ImageId, imageSize, bytes, cancellationToken);
                        // Assigned before returning so bindings refresh even though the getter is
                        // not awaiting this task.
                        successAction(resizedImageUri);
                        return resizedImageUri;
                    }
                    catch (Exception ex)
                    {
                        // Any exception from the request or the cache is logged and the attempt
                        // retried; when the token is cancelled, the Task.Delay below throws and
                        // the outer catch ends the loop.
                        _log.Error(ex, $"Error requesting imageId {ImageId}");
                    }

                    await Task.Delay(millisecondsDelay, cancellationToken);
                    millisecondsDelay = millisecondsDelay * 2;
                } while (millisecondsDelay <= 32000);
            }
            catch
            {
                // ignored
            }

            // Reached when every attempt failed or the wait was cancelled; the null result leaves
            // ImageUri unset.
            return default;
        }
    }
}
