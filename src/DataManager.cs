/*
 * Saves and loads the game's data as XML in an XNA storage container, reached through a lazily
 * created singleton. Save and Open each open the container, do their file work and dispose of it.
 * The storage device is chosen once, through the selector shown for player one, and reused
 * afterward. Both the selector and container opening block the calling thread until they finish.
 */
#region Using Directives

using System;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

#endregion

#region Namespace Declaration

namespace ZenreZo
{
#endregion

    #region Class Declaration
    /*
	 ***********************
	 *	Class DataManager  *
	 ***********************
	 *Writes and reads the game's save data to and from a storage container
	 */


    public class DataManager
    {
        private const string ContainerName = "AvatarNinjaSave";
        private const string FileName = "ANT.sav";
        private StorageDevice _device;

        private static DataManager _instance;
        public static DataManager Instance
        {
            get { return _instance ?? (_instance = new DataManager()); }
        }

        ~DataManager()
        {
            _device = null;
        }

        public void Save()
        {
            SaveManager.SaveGameData data = SaveManager.GrabGameSaveDataToSave();

            var container = GetStorageContainer(ContainerName);

            // if found delete and start new file
            if (container.FileExists(FileName))
            {
                container.DeleteFile(FileName);
            }

            var fileStream = container.CreateFile(FileName);
            
            var xmlSerializer = new XmlSerializer(typeof(SaveManager.SaveGameData));
            try
            {
                // The finally block closes the stream and disposes of the container even when
                // serialization throws; the exception still propagates to the caller.
                xmlSerializer.Serialize(fileStream, data);
            }
            finally
            {
                fileStream.Close();
                container.Dispose();
            }
        }

        public SaveManager.SaveGameData Open()
        {
            var container = GetStorageContainer(ContainerName);

            // With no save file yet, a default-constructed SaveGameData is returned, so callers
            // get empty data rather than null.
            if (!container.FileExists(FileName))
            {
                container.Dispose();
                return new SaveManager.SaveGameData();
            }
            Stream stream = container.OpenFile(FileName, FileMode.Open);
            var serial = new XmlSerializer(typeof(SaveManager.SaveGameData));
            SaveManager.SaveGameData data;
            try
            {
                data = (SaveManager.SaveGameData)serial.Deserialize(stream);
            }
            finally
            {
                stream.Close();
                container.Dispose();
            }
            return data;
        }
       

        private void GetStorageDevice(out StorageDevice device)
        {
            IAsyncResult result = StorageDevice.BeginShowSelector(PlayerIndex.One, null, null);
            // Waiting on the async handle makes this call block until a device is picked.
            result.AsyncWaitHandle.WaitOne();

            device = StorageDevice.EndShowSelector(result);
            result.AsyncWaitHandle.Close();
        }

        private StorageContainer GetStorageContainer(string containerName)
        {
            // The device is picked only on first use and cached in _device for later calls.
            if (_device == null)
                GetStorageDevice(out _device);

            IAsyncResult result = _device.BeginOpenContainer(containerName, null, null);
            result.AsyncWaitHandle.WaitOne();

            var container = _device.EndOpenContainer(result);
            result.AsyncWaitHandle.Close();
            return container;
        }
    }

    #endregion

}
