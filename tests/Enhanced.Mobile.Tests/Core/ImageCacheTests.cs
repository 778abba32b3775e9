/*
 * Checks ImageCacheService against a real MvxIoFileStore rooted in a fresh temp folder. A stored
 * image lands at Images/{size}-{id}/imageContents.png and is read back with a ?loadedSynchronously
 * query. Rejected bytes leave nothing cached, and the whole Images folder is deleted when
 * SignedOut is raised.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Enhanced.Mobile.Forms.Contracts;
using Enhanced.Mobile.Providers;
using MvvmCross.Plugin.File;
using NSubstitute;
using Xunit;

namespace Enhanced.Mobile.Tests.Core
{
    public class ImageCacheTests
    {
        private static readonly byte[] Png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 0 };

        [Fact]
        public async Task An_image_is_kept_by_size_and_id_as_its_own_type_until_sign_out()
        {
            // A new GUID-named folder per run stops files left by earlier runs from satisfying the
            // lookups.
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var store = new MvxIoFileStore(root);
            var authentication = Substitute.For<IAuthenticationService>();
            var cache = new ImageCacheService(authentication, store, store);

            Assert.Null(cache.GetCachedImage(7, "Large"));
            var stored = await cache.SetCachedImageAsync(7, "Large", Png, default);
            Assert.Equal(Path.Combine(root, "Images", "Large-7", "imageContents.png"), stored.LocalPath);

            var cached = cache.GetCachedImage(7, "Large");
            Assert.Equal(stored.LocalPath, cached.LocalPath);
            Assert.Equal("?loadedSynchronously", cached.Query);
            // Eight zero bytes make SetCachedImageAsync throw ArgumentOutOfRangeException, and the
            // next check shows nothing was kept for id 8.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => cache.SetCachedImageAsync(8, "Large", new byte[8], default));
            Assert.Null(cache.GetCachedImage(8, "Large"));

            authentication.SignedOut += Raise.Event();
            Assert.False(Directory.Exists(Path.Combine(root, "Images")));
        }
    }
}
