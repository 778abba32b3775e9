// Stand-in for MvvmCross's File plugin interfaces (written from this app's calls): files under the
// app's own folder, named by paths relative to it.
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Plugin.File
{
    public interface IMvxFileStore
    {
        /// <summary>
        /// The full path on the device of a relative path.
        /// </summary>
        string NativePath(string path);

        string PathCombine(string items0, string items1);

        void EnsureFolderExists(string folderPath);

        bool FolderExists(string folderPath);

        /// <summary>
        /// The names of the files in the folder.
        /// </summary>
        IEnumerable<string> GetFilesIn(string folderPath);

        void DeleteFile(string filePath);

        void DeleteFolder(string folderPath, bool recursive);
    }

    public interface IMvxFileStoreAsync
    {
        /// <summary>
        /// Creates or overwrites the file with <paramref name="contents"/>.
        /// </summary>
        Task WriteFileAsync(string path, byte[] contents, CancellationToken cancellationToken = default);
    }
}
