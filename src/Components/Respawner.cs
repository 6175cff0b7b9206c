#region Using Directives

using Microsoft.Xna.Framework;
using ZenreZo.MapProcessing;
using ZenreZo.StateMachine;
using ZenreZo.StateMachine.MovementStates;

#endregion

#region Namespace Declaration

namespace ZenreZo.Components
{

#endregion

    #region Class Declaration

    /*
	 * Overview: A <i>respawner</i> will acqire a spawn point from a static function pointer in a level class.
     * This is done to keep the spawn points specific to the level; they're decided by the map builder.
	 */
    public class Respawner : Component
    {

        #region Fields and Properties
        public delegate Vector3 GetSpawnPoint();
        public delegate Quaternion GetRotation();
        public delegate void RespawnDelegate();


        private GetSpawnPoint getSpawnPoint;
        private GetRotation getRotation;
        
        private Health health;
        private PhysicsBody physicsBody;
        private Camera camera;
        private SmartChaseCamera sCamera;

        public RespawnDelegate OnRespawn;
        #endregion

        #region Constructor/Destructor

        /*
        ***********************
        *	Constructor       *
        ***********************
        */
        public Respawner(GetSpawnPoint spawnPointMethod, GetRotation spawnRotationMethod)
        {
            getSpawnPoint = spawnPointMethod;
            getRotation = spawnRotationMethod;
        }



        #endregion

        #region Virtual Methods
       
        public override void Initialize()
        {
           

            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
            health = OwnerEntity.GetComponent<Health>();
            camera = Game1.Instance.ActivePlayer.Character.Camera;
            sCamera = camera.GetComponent<SmartChaseCamera>();
        }


       
        public override void Update(GameTime gametime)
        {
            //If dead force-respawn
            if (health.IsDead())
            {
                ForceRespawn();
                AudioController.PlayClip("Death", false);                
            }
        }
        #endregion
        

        public void ForceRespawn()
        {
            //Reset the players physics body
            health.Reset();
            physicsBody.Position = getSpawnPoint();
            physicsBody.Velocity = Vector3.Zero;

            MovementStateManager m = OwnerEntity.GetComponent<MovementStateManager>();
            m.CurrentState = new LimboJumpState(m, AnimationType.Fall);
            physicsBody.Orientation = Matrix.CreateFromQuaternion(getRotation());
            Game1.Instance.ActivePlayer.Character.Camera.Transform.Rotation = getRotation();
            
            //if we have respawned while we're inside a sticky trigger
            PopupButton.Clear();

            if (sCamera != null)
            {
                sCamera.ResetCameraBehindPlayer();
            }

            if (OnRespawn != null) OnRespawn();

          
        }

    }

    #endregion

}
