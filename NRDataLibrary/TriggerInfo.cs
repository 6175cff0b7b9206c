/*
 * The trigger zones of one placement. Each zone works through the placement's trigger box; times
 * are in milliseconds.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace NRDataLibrary
{
    /// <summary>
    /// Reached through TransformInfo.Triggers, itself optional; every list here is optional as
    /// well, so a zone kind absent from the content leaves its list null, not empty, and readers
    /// must check for null.
    /// </summary>
    public class TriggerInfo
    {
        [ContentSerializer(Optional = true)]
        public List<AbilityZoneData> Abilities { get; set; }

        [ContentSerializer(Optional = true)]
        public List<CheckpointData> Checkpoints { get; set; }

        [ContentSerializer(Optional = true)]
        public List<CrumbleZoneData> CrumbleZones { get; set; }

        /// <summary>
        /// Kill zones use the bare TriggerData, having no settings beyond Enabled and
        /// TriggeredByAi; Objectives below does the same.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public List<TriggerData> KillZones { get; set; }

        [ContentSerializer(Optional = true)]
        public List<LoadZoneData> LoadZones { get; set; }

        [ContentSerializer(Optional = true)]
        public List<TriggerData> Objectives { get; set; }

        [ContentSerializer(Optional = true)]
        public List<TutorialZoneData> TutorialZones { get; set; }

        [ContentSerializer(Optional = true)]
        public List<WinZoneData> WinZones { get; set; }
    }

    /// <summary>
    /// The base of every zone kind; each subclass adds only its own fields on top of Enabled and
    /// TriggeredByAi.
    /// </summary>
    public class TriggerData
    {
        public bool Enabled { get; set; }
        public bool TriggeredByAi { get; set; }
    }

    public class AbilityZoneData : TriggerData
    {
        public AbilityType AbilityType { get; set; }
    }

    public class CheckpointData : TriggerData
    {
        /// <summary>
        /// 0 is the level's start.
        /// </summary>
        public int Id { get; set; }
    }

    public class CrumbleZoneData : TriggerData
    {
        public int CrumbingTime { get; set; }
        public int RestoreTime { get; set; }
        public int TimeToCrumble { get; set; }
    }

    /// <summary>
    /// Carries its own DelayedEventTime, like WinZoneData; the two classes share no base beyond
    /// TriggerData, so the field is declared twice.
    /// </summary>
    public class LoadZoneData : TriggerData
    {
        public int DelayedEventTime { get; set; }
        public int ZoneToLoad { get; set; }
    }

    public class TutorialZoneData : TriggerData
    {
        public string ActionButton { get; set; }
        public string Message { get; set; }
    }

    public class WinZoneData : TriggerData
    {
        public int DelayedEventTime { get; set; }
    }
}
