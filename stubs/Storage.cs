// Small working replacement for XNA's Storage, which MonoGame lacks: each container is a folder
// under the user's local application data folder, created when missing. Every Begin call
// completes at once and calls its callback.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// Fixed at true in this stub, so callers never see a disconnected device, whereas XNA's
        /// StorageDevice reports whether the device is still attached.
        /// </summary>
        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            return Complete(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            string folder = Path.Combine(Environment.GetFolderPath(
                Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), displayName);
            Directory.CreateDirectory(folder);
            return Complete(new StorageContainer(folder), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }

        private static IAsyncResult Complete<T>(T value, AsyncCallback callback, object state)
        {
            TaskCompletionSource<T> source = new TaskCompletionSource<T>(state);
            source.SetResult(value);
            if (callback != null)
            {
                callback(source.Task);
            }
            return source.Task;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string folder)
        {
            this.folder = folder;
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream OpenFile(string file, FileMode fileMode, FileAccess fileAccess)
        {
            return File.Open(Path.Combine(folder, file), fileMode, fileAccess);
        }

        public void Dispose()
        {
        }
    }
}
