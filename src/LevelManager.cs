#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ZenreZo.MapProcessing;

#endregion

#region Namespace Declaration

namespace ZenreZo
{
#endregion

    #region Class Declaration

    public class LevelManager
    {

        #region Fields and Properties


        //Create a singleton object
        private static LevelManager _instance;
        //A dictionary of all levels
        private readonly Dictionary<int, Level> _levels;
        private Player _player;

        #region Currently Loaded(Queuing)
        private Level _currentLevel;
        public Level CurrentLevel
        {
            get { return _currentLevel; }
            private set { _currentLevel = value; }
        }
      

        private int _currentLevelID;
        public int CurrentLevelID
        {
            get { return _currentLevelID; }
            private set { _currentLevelID = value; }
        }


        private Level _queuedLevel;
        public Level QueuedLevel
        {
            get { return _queuedLevel; }
            private set { _queuedLevel = value; }
        }


        #endregion

        // the global timer
        private ZenreZo.Utility.ClockByUpdate clock;
        public ZenreZo.Utility.ClockByUpdate Clock
        {
            get { return clock; }
            set { clock = value; }
        }

        private bool _isPracticeMode;
        public bool IsPracticeMode
        {
            get { return _isPracticeMode; }
            private set { _isPracticeMode = value; }
        }

        private bool _practiceModeDirty;
        public bool PracticeModeDirty
        {
            get { return _practiceModeDirty; }
            set { _practiceModeDirty = value; }
        }

        #endregion

        #region Constructor/Destructor

        /*
		***********************
		*	Constructor       *
		***********************
		*/
        private LevelManager()
        {
            CurrentLevelID = 0;
            _levels = new Dictionary<int, Level>();
        }

        #endregion

        #region Public Methods

        /*------------------------------------------------------
        M A N A G E M E N T			  
        ------------------------------------------------------*/

        /*
		 * Description: Return the kets of levels
		 * Input: NONE
		 * Return: Dictionary.KeySet<>
		 */
        public Dictionary<int, Level>.KeyCollection GetKeys()
        {
            return _levels.Keys;
        }

        public Level GetLevel(int key)
        {
            Level level = null;
            try
            {
                level = _levels[key];
            }
            catch (Exception)
            {
            }
            return level;
        }

        /*
         * Description: Adds a new level to the Dictionary and assigns it the specified 
         *              ID <i>levelId</i>.
         * Input: level ID, level path
         * Return: VOID
         */
        public void AddLevel(int levelId, string levelPath)
        {
            _levels.Add(levelId, new Level(levelPath));
        }

        /*
         * Description: Loads the level that is assigned to the specified ID <i>levelId</i>.
         * Example:
         *              LoadLevel(1);
         * 
         * Input: level ID
         * Return: VOID
         */
        public void LoadLevel(int levelId)
        {
            if (!_levels.ContainsKey(levelId)) return;
            LoadLevel(_levels[levelId]);
            CurrentLevelID = levelId;
        }

        /*
        * Description: Unloads the current level and makes the specified level current.
        * 
        * Input: level
        * Return: VOID
        */
        private void LoadLevel(Level level)
        {
            if (level == null) return;
            UnloadLevel();
            CurrentLevel = level;
        }

        public IEnumerable<float> FinishLoadQueuedLevel()
        {
            var percentFinished = CurrentLevel.Load();

            foreach (var p in percentFinished)
            {
                yield return p;
            }
            yield return 1.0f;
        }

        /*
         * Description: Finishes loading the level by clearing queues and loading the player
         * 
         * Input: NONE
         * Return: VOID
         */
        public void FinishAndLoadPlayer()
        {
            LoadPlayer(QueuedLevel.StartPosition);
            QueuedLevel = null;
        }

        /*
		 * Description: Sets the current level to NULL and releases all resources allocated
		 *              to the level in the graphics card and memory. <i>WARNING: All levels 
		 *              must be unloaded before loading a new one.</i>
		 * Input: NONE
		 * Return: VOID
		 */
        public void UnloadLevel()
        {
            if (CurrentLevel != null && CurrentLevel.IsLoaded) CurrentLevel.Unload();
            if (_player != null && _player.Character != null)
                _player.Character.Dispose();
            ComponentManager.Cleanup();
        }

        /*
        * Description: Creates the character of the active player
        * Input: start position
        * Return: VOID
        */
        private void LoadPlayer(Vector3 startPos)
        {
            _player = Game1.Instance.ActivePlayer;
            Debug.Assert(_player != null, "_player != null");
            _player.Character = CharacterFactory.InstantiatePlayerCharacter(_player, _player.Description, startPos);
        }


        /*
        * Description: Queues a level to be loaded later
        * Input: LevelID
        * Return: VOID
        */
        public void QueLevel(int levelId)
        {
            if (_levels.ContainsKey(levelId))
            {
                QueuedLevel = _levels[levelId];
            }
            CurrentLevelID = levelId;
        }

        /*
        * Description: Loads the next level on the Queue
        * Input: NONE
        * Return: VOID
        */
        public void LoadQueueLevel(object stateInfo)
        {
            if (QueuedLevel == null) return;
            LoadLevel(QueuedLevel);
        }

        /*
		 * Description: Return the size of the map of levels
		 * Input: NONE
		 * Return: size of map
		 */
        public int Size()
        {
            var levelCount = 0;
            foreach (var l in _levels.Values)
            {
                levelCount++;
            }
            return levelCount;
        }


        /*
        * Gets an instance of this LevelManager
        */
        public static LevelManager Instance
        {
            get
            {
                //Creates an instance if the LevelManager hasn't been created yet
                return _instance ?? (_instance = new LevelManager());
            }
        }

        /*
         * Turns on practice mode
         */
        public void SwitchToPracticeMode()
        {
            IsPracticeMode = true;
            PracticeModeDirty = true;
        }

        /*
        * Turns off practice mode
        */
        public void SwitchToTrialsMode()
        {
            IsPracticeMode = false;
            PracticeModeDirty = true;
        }


        /*
         * Description: Removes all levels from the indexed Map and releases them from
         *              memory. WARNING: ALL REFERENCES TO THESE LEVELS WILL BECOME INVALID.
         * Input: NONE
         * Return: VOID
         */
        public void Clear()
        {
            foreach (var l in _levels.Values)
            {
                if (l.IsLoaded) l.Unload();
                l.Dispose();
            }
            _levels.Clear();
        }

        #endregion

    }

    #endregion

}
