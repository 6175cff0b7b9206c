/*
 * Holds one participant's identity, character and save record, and links that record to the game's
 * volume and layout settings, to SaveManager storage and to network packets. Loading pulls the
 * saved settings into Game1 and the music volume. The Update methods change the in-memory record,
 * and of these only UpdateLevelTime and UpdatePlayerSettings save it. The static Read methods find
 * the receiving Player through gamer.Tag and must read fields in the same order as the matching
 * Write methods. Disposing releases the character.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Avatar;
using ZenreZo.Utility;
using ZenreZo.Components;
using ZenreZo.Algorithms;
using NRDataLibrary;
using System.Xml.Serialization;

namespace ZenreZo
{
    public class Player : IDisposable
    {
        #region Properties
        public bool IsLocal { get; set; }
        public int Id { get; set; }
        public Character Character { get; set; }
        public Texture2D Picture { get; set; }
        public PlayerIndex Index { get; set; }
        public string Name { get; set; }
        public AvatarDescription Description { get; set; }
        public Gamer Gamer { get; set; }
        /// <summary>
        /// Read-only view of the record; the Update methods below change the private field
        /// directly.
        /// </summary>
        public SaveManager.SaveGameData SavedData
        {
            get
            {
                return _savedData;
            }
        }

        #endregion

        #region Private Members

        private SaveManager.SaveGameData _savedData;

        #endregion

        #region Public Methods
        /*
         * Bridging function between XNA Guide/ Windows w/ Xbox LIVE
         */ 
        public void LoadPlayerData()
        {
            // Seeds the record with the invert-Y default and the current volumes before loading,
            // so these values are already in place when LoadSaveData receives this player; its
            // result then replaces the whole record.
            if (Gamer is SignedInGamer)
                _savedData.IsInverted = ((SignedInGamer)Gamer).GameDefaults.InvertYAxis;

            _savedData.MusicLevel = Game1.Instance.MusicVolume;
            _savedData.SFXLevel = Game1.Instance.SfxVolume;

            _savedData = SaveManager.LoadSaveData(this);

            // Copies the loaded settings back into the game; volume levels are divided by 10 for
            // MediaPlayer, so a saved level of 5 gives a volume of 0.5.
            Game1.Instance.MusicVolume = _savedData.MusicLevel;
            Game1.Instance.SfxVolume = _savedData.SFXLevel;
            Game1.Instance.LayoutChoice = _savedData.ControllerLayout;
            AudioController.SongVolume(_savedData.MusicLevel / 10f);
        }

        public void UpdateLevelTime(int level, TimeStruct time)
        {

            // level counts from zero, so level 2 updates Level3. A time replaces the stored one
            // only when it is faster, or when the stored time is zero, which counts as no time
            // yet; levels outside 0 to 11 change nothing.
            if(level == 0 && (time.IsLessThan(_savedData.Level1) || _savedData.Level1.IsZero()))
                _savedData.Level1 = time;
            else if(level == 1 && (time.IsLessThan(_savedData.Level2) || _savedData.Level2.IsZero()))
                _savedData.Level2 = time;
            else if(level == 2 && (time.IsLessThan(_savedData.Level3) || _savedData.Level3.IsZero()))
                _savedData.Level3 = time;
            else if(level == 3 && (time.IsLessThan(_savedData.Level4) || _savedData.Level4.IsZero()))
                _savedData.Level4 = time;
            else if(level == 4 && (time.IsLessThan(_savedData.Level5) || _savedData.Level5.IsZero()))
                _savedData.Level5 = time;
            else if(level == 5 && (time.IsLessThan(_savedData.Level6) || _savedData.Level6.IsZero()))
                _savedData.Level6 = time;
            else if(level == 6 && (time.IsLessThan(_savedData.Level7) || _savedData.Level7.IsZero()))
                _savedData.Level7 = time;
            else if(level == 7 && (time.IsLessThan(_savedData.Level8) || _savedData.Level8.IsZero()))
                _savedData.Level8 = time;
            else if(level == 8 && (time.IsLessThan(_savedData.Level9) || _savedData.Level9.IsZero()))
                _savedData.Level9 = time;
            else if(level == 9 && (time.IsLessThan(_savedData.Level10) || _savedData.Level10.IsZero()))
                _savedData.Level10 = time;
            else if(level == 10 && (time.IsLessThan(_savedData.Level11) || _savedData.Level11.IsZero()))
                _savedData.Level11 = time;
            else if(level == 11 && (time.IsLessThan(_savedData.Level12) || _savedData.Level12.IsZero()))
                _savedData.Level12 = time;

            // Saves on every call, even when no record changed.
            SaveManager.Save(this);

        }

        
        public void UpdatePlayerSettings(bool isInverted, int controller, int music, int sfx, int camSensitivity)
        {
            _savedData.IsInverted = isInverted;
            _savedData.MusicLevel = music;
            _savedData.SFXLevel = sfx;
            _savedData.ControllerLayout = controller;
            _savedData.CameraSensitivity = camSensitivity;

            // The new inversion reaches the camera at once only when the character, its camera and
            // the SmartChaseCamera component all exist; otherwise only the saved value changes.
            if (this.Character != null && this.Character.Camera != null)
            {
                SmartChaseCamera cam = this.Character.Camera.GetComponent<SmartChaseCamera>();
                if (cam != null) cam.IsInverted = isInverted;
            }

            SaveManager.Save(this);

        }

        /// <summary>
        /// This setter and the three after it change the in-memory record only and do not save.
        /// </summary>
        public void UpdateInvertedProperty(bool isInverted)
        {
            _savedData.IsInverted = isInverted;
        }

        public void UpdateMusicLevel(int level)
        {
            _savedData.MusicLevel = level;
        }

        public void UpdateSFXLevel(int level)
        {
            _savedData.SFXLevel = level;
        }

        public void UpdateControllerLayout(int layout)
        {
            _savedData.ControllerLayout = layout;
        }

        public bool DeletePlayerData()
        {
            // Clears the in-memory record first, then returns whether SaveManager removed the
            // stored progress.
            _savedData = new SaveManager.SaveGameData();

            return SaveManager.DeleteGameProgress(this);
        }

        public void WritePositionalData(LocalNetworkGamer gamer, PacketWriter writer)
        {
            // Packet layout is type, position, orientation matrix, then animation as an int, sent
            // in order; ReadPositonalData reads the same fields in the same order. A player
            // without a character sends nothing.
            if (Character == null) return;
            writer.Write((int)NetworkEnum.PacketType.CharPositionInfo);
            writer.Write(Character.PhysicsBody.Position);
            writer.Write(Character.PhysicsBody.Orientation);
            writer.Write((int)Character.Avatar.CurrentAnimation);
            gamer.SendData(writer, SendDataOptions.InOrder);
        }

        public static void ReadPositonalData(NetworkGamer gamer, PacketReader reader)
        {
            Player player = gamer.Tag as Player;

            Debug.Assert(player != null, "player != null");

            player.Character.PhysicsBody.Position = reader.ReadVector3();
            player.Character.PhysicsBody.Orientation = reader.ReadMatrix();
            // The animation arrives as a raw int; a value that AnimationType does not define
            // leaves the current animation unchanged.
            AnimationType animation = (AnimationType)Enum.ToObject(typeof(AnimationType), reader.ReadInt32());
            if (Enum.IsDefined(typeof(AnimationType), animation))
                player.Character.Avatar.CurrentAnimation = animation;
        }

        public void WritePlayerAbilityUse(AbilityType ability)
        {
            NetworkController controller = Game1.Instance.NetworkController;
            // Only appends the packet type and the ability to the controller's shared PacketWriter
            // and sends nothing here; without a NetworkController the call does nothing.
            if (controller == null) return;
            controller.PacketWriter.Write((int)NetworkEnum.PacketType.CharAbilityActivated);
            controller.PacketWriter.Write((int)ability);
        }

        public static void ReadPlayerAbilityUse(NetworkGamer gamer, PacketReader reader)
        {
            Player player = gamer.Tag as Player;
            AbilityType ability = (AbilityType)reader.ReadInt32();

            Debug.Assert(player != null, "player != null");

            // An ability value that AbilityType does not define is dropped before the
            // AbilityController is reached.
            if (!Enum.IsDefined(typeof(AbilityType), ability)) return;

            player.Character.GetComponent<AbilityController>().ActivateAbility(ability);
        }

        public void WritePlayerToSession(LocalNetworkGamer gamer)
        {
            NetworkController controller = Game1.Instance.NetworkController;

            if (controller == null || controller.NetworkSession == null) return;

            PacketWriter packetWriter = controller.PacketWriter;

            // Calling Description will make the avatar's Description into a byte array (previously it was null)
            int descriptionSize = Character.Avatar.Description.Description.Length;

            // Layout is type, position, the description's byte count, then those bytes, sent
            // reliably; ReadPlayerFromSession reads them back in this order.
            packetWriter.Write((int)NetworkEnum.PacketType.CharInSession);
            packetWriter.Write(Character.PhysicsBody.Position);
            packetWriter.Write(descriptionSize);
            packetWriter.Write(Character.Avatar.Description.Description, 0, descriptionSize);

            gamer.SendData(packetWriter, SendDataOptions.Reliable);
        }

        public static void ReadPlayerFromSession(NetworkGamer gamer, PacketReader reader)
        {
            Player player = gamer.Tag as Player;
            
            Debug.Assert(player != null, "player != null");

            player.Id = gamer.Id;
            Vector3 position = reader.ReadVector3();
            int descriptionSize = reader.ReadInt32();
            // The byte count comes from the network, so a negative count, or one larger than the
            // bytes left, ends the read before any character is built; the player keeps only the
            // Id set above.
            if (descriptionSize < 0 || descriptionSize > reader.Length - reader.Position) return;
            AvatarDescription description = new AvatarDescription(reader.ReadBytes(descriptionSize));
            player.Character = CharacterFactory.InstantiateNetworkPlayerCharacter(description, position);
            
            reader.ReadBytes(AvatarDescription.CreateRandom().Description.Length);
        }

        public void Unload()
        {
           
            // Character is set to null after it is disposed, so a repeat Unload or Dispose finds
            // nothing to release.
            if (Character != null)
                Character.Dispose();
            Character = null;
        }

        public void Dispose()
        {
            Unload();
        }

        #endregion

    }
}
