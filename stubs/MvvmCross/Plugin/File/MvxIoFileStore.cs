// Stand-in for MvvmCross's File plugin (written from this app's calls): the file store over
// System.IO, rooted at one base folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Plugin.File
{
    public class MvxIoFileStore : IMvxFileStore, IMvxFileStoreAsync
    {
        private readonly string _basePath;

        public MvxIoFileStore(string basePath)
        {
            _basePath = basePath;
        }

        public string NativePath(string path)
        {
            return Path.Combine(_basePath, path);
        }

        public string PathCombine(string items0, string items1)
        {
            return Path.Combine(items0, items1);
        }

        public void EnsureFolderExists(string folderPath)
        {
            Directory.CreateDirectory(NativePath(folderPath));
        }

        public bool FolderExists(string folderPath)
        {
            return Directory.Exists(NativePath(folderPath));
        }

        public IEnumerable<string> GetFilesIn(string folderPath)
        {
            return Directory.GetFiles(NativePath(folderPath)).Select(Path.GetFileName);
        }

        public void DeleteFile(string filePath)
        {
            System.IO.File.Delete(NativePath(filePath));
        }

        public void DeleteFolder(string folderPath, bool recursive)
        {
            Directory.Delete(NativePath(folderPath), recursive);
        }

        public Task WriteFileAsync(string path, byte[] contents, CancellationToken cancellationToken = default)
        {
            return System.IO.File.WriteAllBytesAsync(NativePath(path), contents, cancellationToken);
        }
    }
}
