// Stand-in for Mono.Android's Java.IO file types, over System.IO on the stand-in device's disk.
using System;
using System.IO;

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message)
        {
        }
    }

    public class File : Java.Lang.Object
    {
        public File(string pathname)
        {
            Path = pathname ?? throw new ArgumentNullException(nameof(pathname));
        }

        public File(string parent, string child)
            : this(parent == null ? child : System.IO.Path.Combine(parent, child))
        {
        }

        public File(File parent, string child)
            : this(parent?.Path, child)
        {
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        public string Name => System.IO.Path.GetFileName(Path);

        /// <summary>
        /// For a bare name such as "a", this gives an empty string rather than null, so ParentFile
        /// returns a File for "". Java's getParent and getParentFile return null there.
        /// </summary>
        public string Parent => System.IO.Path.GetDirectoryName(Path);

        public File ParentFile => Parent == null ? null : new File(Parent);

        public bool IsDirectory => Directory.Exists(Path);

        public bool IsFile => System.IO.File.Exists(Path);

        public bool Exists() => System.IO.File.Exists(Path) || Directory.Exists(Path);

        public long Length() => System.IO.File.Exists(Path) ? new FileInfo(Path).Length : 0;

        /// <summary>Creates the empty file; false when it already exists. Throws IOException when the folder is missing.</summary>
        public bool CreateNewFile()
        {
            if (Exists())
            {
                return false;
            }

            var folder = Parent;
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                throw new IOException("No such file or directory: " + Path);
            }

            using (new FileStream(Path, FileMode.CreateNew))
            {
            }

            return true;
        }

        public bool Mkdirs()
        {
            if (Directory.Exists(Path))
            {
                return false;
            }

            // If the path is an existing file, Directory.CreateDirectory throws an IOException,
            // whereas Java's mkdirs returns false.
            Directory.CreateDirectory(Path);
            return true;
        }

        public bool Delete()
        {
            if (System.IO.File.Exists(Path))
            {
                System.IO.File.Delete(Path);
                return true;
            }

            if (Directory.Exists(Path) && Directory.GetFileSystemEntries(Path).Length == 0)
            {
                Directory.Delete(Path);
                return true;
            }

            return false;
        }

        public override string ToString() => Path;
    }

    public abstract class InputStream : Java.Lang.Object
    {
        public abstract int Read(byte[] buffer, int offset, int length);

        /// <summary>Bytes read, or -1 at the end of the stream (as Java does).</summary>
        public int Read(byte[] buffer) => Read(buffer, 0, buffer.Length);

        public virtual void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }
    }

    public abstract class OutputStream : Java.Lang.Object
    {
        public abstract void Write(byte[] buffer, int offset, int length);

        public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);

        public virtual void Flush()
        {
        }

        public virtual void Close()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }

            base.Dispose(disposing);
        }
    }

    public class FileInputStream : InputStream
    {
        private FileStream _stream;

        public FileInputStream(string name)
        {
            if (!System.IO.File.Exists(name))
            {
                throw new FileNotFoundException(name + " (No such file or directory)");
            }

            _stream = new FileStream(name, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public FileInputStream(File file) : this(file.Path)
        {
        }

        public override int Read(byte[] buffer, int offset, int length)
        {
            if (_stream == null)
            {
                throw new IOException("Stream Closed");
            }

            var read = _stream.Read(buffer, offset, length);
            return read == 0 && length > 0 ? -1 : read;
        }

        public override void Close()
        {
            _stream?.Dispose();
            _stream = null;
        }
    }

    public class FileOutputStream : OutputStream
    {
        private FileStream _stream;

        public FileOutputStream(string name) : this(name, false)
        {
        }

        public FileOutputStream(string name, bool append)
        {
            var folder = System.IO.Path.GetDirectoryName(name);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
            {
                throw new FileNotFoundException(name + " (No such file or directory)");
            }

            _stream = new FileStream(name, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }

        public FileOutputStream(File file) : this(file.Path, false)
        {
        }

        public override void Write(byte[] buffer, int offset, int length)
        {
            if (_stream == null)
            {
                throw new IOException("Stream Closed");
            }

            _stream.Write(buffer, offset, length);
        }

        public override void Flush()
        {
            _stream?.Flush();
        }

        public override void Close()
        {
            _stream?.Dispose();
            _stream = null;
        }
    }
}
