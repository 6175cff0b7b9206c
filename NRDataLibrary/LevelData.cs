/*
 * The level file: its game objects, quests, AI routes and particle emitters, plus the description,
 * thumbnail and skybox shown for it. Built as XML content and read back with Load<LevelData>.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;

namespace NRDataLibrary
{
    public class LevelData
    {
        public string Description { get; set; }

        [ContentSerializer(Optional = true)]
        public List<EmitterData> Emitters { get; set; }

        [ContentSerializer(Optional = true)]
        public List<GameObject> GameObjects { get; set; }

        [ContentSerializer(Optional = true)]
        public List<QuestData> Quests { get; set; }

        [ContentSerializer(Optional = true)]
        public List<RouteData> Routes { get; set; }

        /// <summary>
        /// Names the skybox; its first run of digits is the skybox number.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string Skybox { get; set; }

        /// <summary>
        /// Asset name of the level's thumbnail texture.
        /// </summary>
        [ContentSerializer(Optional = true)]
        public string Thumbnail { get; set; }
    }
}
