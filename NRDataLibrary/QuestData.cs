/*
 * A level's quests, run in list order; the description is the scroll text shown for the quest.
 */
using System.Collections.Generic;

namespace NRDataLibrary
{
    public class QuestData
    {
        public string Description { get; set; }
        public List<ObjectiveData> Objectives { get; set; }
    }

    public class ObjectiveData
    {
    }
}
