using System;
using System.Threading;
using System.Threading.Tasks;

namespace Enhanced.Mobile.Contracts
{
    public interface IImageCacheService
    {
        /// <summary>
        /// The file URI of the cached image, or null when it is not cached.
        /// </summary>
        Uri GetCachedImage(int imageId, string imageSize);

        Task<Uri> SetCachedImageAsync(int imageId, string imageSize, byte[] imageContents, CancellationToken cancellationToken);
    }
}
