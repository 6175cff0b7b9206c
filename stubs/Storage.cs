/*
 * Stands in for XNA 4.0's Microsoft.Xna.Framework.Storage (Xbox storage devices, missing from
 * MonoGame). There is one device, always connected; the selector and container openings complete
 * at once. A container is a folder of the same name under the user's local application data
 * folder (on Linux $XDG_DATA_HOME, else ~/.local/share), and its files are real files there.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        private StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return new CompletedAsyncResult(new StorageDevice(), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedAsyncResult)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return new CompletedAsyncResult(new StorageContainer(displayName), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedAsyncResult)result).Result;
        }
    }

    public class StorageContainer : IDisposable
    {
        private readonly string folder;

        internal StorageContainer(string displayName)
        {
            folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), displayName);
            Directory.CreateDirectory(folder);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(folder, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(folder, file));
        }

        public void DeleteFile(string file)
        {
            File.Delete(Path.Combine(folder, file));
        }

        public void Dispose()
        {
        }
    }
}
