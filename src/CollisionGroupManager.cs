/*
 * Creates the game's collision groups once and registers which pairs of them never interact. Field
 * initializers run before the constructor body, so the groups already exist when the rules are
 * defined. The rules exist only after Instance is first read.
 */
using BEPUphysics.CollisionRuleManagement;

namespace ZenreZo
{
    public class CollisionGroupManager
    {
        private static CollisionGroupManager _instance;

        public static CollisionGroupManager Instance
        {
            get
            {
                if ( _instance == null ) _instance = new CollisionGroupManager();
                return _instance;
            }
        }

        public CollisionGroup CharacterCollisionGroup = new CollisionGroup();
        public CollisionGroup BuildingCollisionGroup = new CollisionGroup();
        public CollisionGroup CameraCollisionGroup = new CollisionGroup();
        public CollisionGroup Trigger = new CollisionGroup();
        public CollisionGroup NoCollide = new CollisionGroup();

        private CollisionGroupManager()
        {
            // NoBroadPhase stops a pair at the broad phase, so characters and camera bodies never
            // even become contact candidates.
            CollisionGroup.DefineCollisionRule( CharacterCollisionGroup, CameraCollisionGroup, CollisionRule.NoBroadPhase );

            // NoCollide is paired with itself and with every other group, so its members pass
            // through all of them. Trigger has no rules apart from its pairing with NoCollide.
            CollisionGroup.DefineCollisionRule( NoCollide, NoCollide, CollisionRule.NoBroadPhase );
            CollisionGroup.DefineCollisionRule( NoCollide, CharacterCollisionGroup, CollisionRule.NoBroadPhase );
            CollisionGroup.DefineCollisionRule( NoCollide, BuildingCollisionGroup, CollisionRule.NoBroadPhase );
            CollisionGroup.DefineCollisionRule( NoCollide, CameraCollisionGroup, CollisionRule.NoBroadPhase );
            CollisionGroup.DefineCollisionRule( NoCollide, Trigger, CollisionRule.NoBroadPhase );
        }
    }
}
