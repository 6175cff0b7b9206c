/*
 * Loads, saves and deletes a player's SaveGameData as XML in a storage container, gated by a state
 * machine held in static fields. A load requested while Closed stores the player and moves to
 * device selection. Each call to UpdateSaving then advances one step: it shows the device
 * selector, opens the container, and on reaching ReadyToSave runs LoadPlayerData for the pending
 * player. Save, load and delete only touch files in ReadyToSave, switching to WorkingWithSaveData
 * while they work and back afterwards. The file name is the gamer tag plus a suffix chosen by the
 * game version.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using ZenreZo.Utility;

namespace ZenreZo
{
    public class SaveManager
    {
        /// <summary>
        /// Written and read with XmlSerializer, so its public fields become the XML elements;
        /// renaming one means files already written no longer fill it, and it keeps its default.
        /// </summary>
        public struct SaveGameData
        {
            public TimeStruct Level1; 
            public TimeStruct Level2;
            public TimeStruct Level3;
            public TimeStruct Level4;
            public TimeStruct Level5;
            public TimeStruct Level6;
            public TimeStruct Level7;
            public TimeStruct Level8;
            public TimeStruct Level9;
            public TimeStruct Level10;
            public TimeStruct Level11;
            public TimeStruct Level12;
            public bool IsInverted;
            
            public int MusicLevel;
            public int SFXLevel;
            public int ControllerLayout;
            public int CameraSensitivity;
            public int DragonOn;
        }        

        /// <summary>
        /// UpdateSaving moves through these in declaration order from ReadyToSelectStorageDevice to
        /// ReadyToSave, returning to device selection if the device is missing when the container
        /// is to be opened.
        /// </summary>
        public enum SavingState
        {
            ReadyToSelectStorageDevice,
            SelectingStorageDevice,
            ReadyToOpenStorageContainer,
            OpeningStorageContainer,
            ReadyToSave,
            WorkingWithSaveData,
            Closed
        }

        /// <summary>
        /// The player to load when the save manager is ready to do so.
        /// </summary>
        private static Player playerToLoad = null;
        /// <summary>
        /// Static and null until UpdateSaving first opens it; the file methods use it only in
        /// ReadyToSave, which is set only after it is assigned.
        /// </summary>
        private static StorageContainer storageContainer;
        /// <summary>
        /// The async handle and the device are instance fields, so UpdateSaving must be called on
        /// the same instance each time, such as Instance.
        /// </summary>
        IAsyncResult asyncResult;
        StorageDevice storageDevice;
        private static SaveManager _instance = null;
        /// <summary>
        /// The current state of the Save manager.
        /// </summary>
        private static SavingState currentSavingState;
        /// <summary>
        /// Static, so the single state is shared by the static file methods and whichever instance
        /// runs UpdateSaving.
        /// </summary>
        public static SavingState CurrentSavingState { get { return currentSavingState; } private set { currentSavingState = value; } }

        /// <summary>
        /// If there is a game instance, this function will pull the savedata off of the player.
        /// </summary>
        /// <returns></returns>
        public static SaveGameData GrabGameSaveDataToSave()
        {
            // Throws when no player is active, rather than returning default data.
            Player player = Game1.Instance.ActivePlayer;
            if (player == null)
                throw new Exception("The player is not instantiated yet");

            return player.SavedData;
        }

        public static SaveManager Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new SaveManager();
                return _instance;
            }
        }

        public static SaveGameData LoadSaveData(Player player)
        {
            // Starts from the player's current data, so a failed read returns that unchanged.
            SaveGameData gameData = player.SavedData;

            if (CurrentSavingState == SavingState.Closed)
            {
                // From Closed this only starts the device and container steps and returns the
                // current data; the file is read later, when UpdateSaving calls LoadPlayerData on
                // this player.
                GetDeviceAndLoad(player);
                return player.SavedData;
            }

            // Any state other than Closed or ReadyToSave, such as a selection still in progress,
            // throws.
            if (CurrentSavingState != SavingState.ReadyToSave)
                throw new Exception("Could not load Save Data, Validation Failed");

            try
            {
                CurrentSavingState = SavingState.WorkingWithSaveData;

                // Stays empty if the version matches neither case.
                string filename = "";
                switch (Game1.Instance.Version)
                {
                    case Game1.GameId.AvatarTrialsOne:
                        filename = player.Gamer.Gamertag + ".sav";
                        break;
                    case Game1.GameId.AvatarTrialsTwo:
                        filename = player.Gamer.Gamertag + "AvatarTrials2.sav";
                        break;
                }

                // With no file yet, the player's current data is returned and the state is
                // restored.
                if (!storageContainer.FileExists(filename))
                {
                    CurrentSavingState = SavingState.ReadyToSave;
                    return player.SavedData;
                }

                using (Stream 
                    stream = storageContainer.OpenFile(filename, FileMode.Open))
                {
                    XmlSerializer serializer 
                        = new XmlSerializer(typeof(SaveGameData));
                    gameData = (SaveGameData)serializer.Deserialize(stream);
                    stream.Close();
                }
            }
            catch
            {
            }

            // Reached after a successful read or a swallowed exception; after an exception
            // gameData still holds the player's current data.
            CurrentSavingState = SavingState.ReadyToSave;
            return gameData;
        }

        public static bool DeleteGameProgress(Player player)
        {
            bool success = false;

            // Nothing is deleted unless the container is open and no other file work is running.
            if (CurrentSavingState != SavingState.ReadyToSave)
                return false;

            try
            {
                CurrentSavingState = SavingState.WorkingWithSaveData;

                // The result of DeleteExisting is not checked, so true is returned even when there
                // was no file to remove.
                DeleteExisting(player);

                success = true;
            }
            catch (IOException exception)
            {
                Console.WriteLine(exception.Message);
                success = false;
            }

            CurrentSavingState = SavingState.ReadyToSave;
            return success;
        }

        /// <summary>
        /// Because the state is static, every new instance sets it back to Closed, whatever step it
        /// was on.
        /// </summary>
        public SaveManager()
        {
            CurrentSavingState = SavingState.Closed;
        }

        /// <summary>
        /// Called repeatedly; each call advances at most one step and never blocks on the async
        /// operations.
        /// </summary>
        public void UpdateSaving()
        {
            switch (CurrentSavingState)
            {
                case SavingState.ReadyToSelectStorageDevice:
                    // Waits while the Guide is showing, because the selector cannot be opened
                    // then.
                    if (!Microsoft.Xna.Framework.GamerServices.Guide.IsVisible)
                    {
                        // Shows the storage selector for the active player's controller index.
                        asyncResult = StorageDevice.BeginShowSelector(
                            Game1.Instance.ActivePlayer.Index, null, null);

                        CurrentSavingState = SavingState.SelectingStorageDevice;
                    }                    
                    break;

                case SavingState.SelectingStorageDevice:
                    // Polls the async selector; the state holds until it completes.
                    if (asyncResult.IsCompleted)
                    {
                        storageDevice = StorageDevice.EndShowSelector(asyncResult);
                        CurrentSavingState = SavingState.ReadyToOpenStorageContainer;
                    }
                    break;

                case SavingState.ReadyToOpenStorageContainer:
                    // A device that is null, as when the selector is cancelled, or one no longer
                    // connected sends the machine back to show the selector again.
                    if (storageDevice == null || !storageDevice.IsConnected)
                    {
                        CurrentSavingState = SavingState.ReadyToSelectStorageDevice;
                        return;
                    }

                    // Any container opened before is disposed before a new one replaces it.
                    if (storageContainer != null)
                        storageContainer.Dispose();
                    asyncResult = storageDevice.BeginOpenContainer(
                        "ZenreZoStorageContainer", null, null);

                    CurrentSavingState = SavingState.OpeningStorageContainer;
                    break;

                case SavingState.OpeningStorageContainer:
                    if (asyncResult.IsCompleted)
                    {
                        storageContainer = storageDevice.EndOpenContainer(asyncResult);

                        CurrentSavingState = SavingState.ReadyToSave;

                        // ReadyToSave is already set when the pending player's load runs, and the
                        // pending player is cleared so that load runs once.
                        if (playerToLoad != null)
                        {
                            playerToLoad.LoadPlayerData();
                            playerToLoad = null;
                        }
                    }
                    break;

                case SavingState.ReadyToSave:
                case SavingState.WorkingWithSaveData:
                case SavingState.Closed:
                    break;

                // Throws for any state value without a case here.
                default:
                    throw new Exception("You haven't accounted for this save state in the switch case: " + CurrentSavingState); 
            }
        }

        public static void GetDeviceAndLoad( Player player )
        {
            // Only records the request; the load happens once UpdateSaving has reached
            // ReadyToSave.
            playerToLoad = player;
            CurrentSavingState = SavingState.ReadyToSelectStorageDevice;
        }

        /// <summary>
        /// Returns true only when a file was found and removed; the container must already be open.
        /// </summary>
        private static bool DeleteExisting(Player player)
        {
            string filename = "";
            switch (Game1.Instance.Version)
            {
                case Game1.GameId.AvatarTrialsOne:
                    filename = player.Gamer.Gamertag + ".sav";
                    break;
                case Game1.GameId.AvatarTrialsTwo:
                    filename = player.Gamer.Gamertag + "AvatarTrials2.sav";
                    break;
            }

            if (storageContainer.FileExists(filename))
            {
                storageContainer.DeleteFile(filename);

                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns false without writing unless the state is ReadyToSave; on any exception it logs,
        /// restores ReadyToSave and returns false.
        /// </summary>
        public static bool Save(Player player)
        {
            if (CurrentSavingState != SavingState.ReadyToSave)
                return false;

            CurrentSavingState = SavingState.WorkingWithSaveData;

            try
            {
                string filename = "";
                switch (Game1.Instance.Version)
                {
                    case Game1.GameId.AvatarTrialsOne:
                        filename = player.Gamer.Gamertag + ".sav";
                        break;
                    case Game1.GameId.AvatarTrialsTwo:
                        filename = player.Gamer.Gamertag + "AvatarTrials2.sav";
                        break;
                }

                // The old file is removed first because OpenOrCreate does not truncate, so shorter
                // XML would leave trailing bytes of the previous save.
                if (storageContainer.FileExists(filename))
                    storageContainer.DeleteFile(filename);

                using (Stream stream = storageContainer.OpenFile(filename, FileMode.OpenOrCreate))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveGameData));
                    serializer.Serialize(stream, player.SavedData);
                }

                CurrentSavingState = SavingState.ReadyToSave;
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                CurrentSavingState = SavingState.ReadyToSave;
            }

            return false;
        }
    }
}
