using ZenreZo.Algorithms;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ZenreZo.Components
{
    public class MerryGoRound : Component
    {

        #region intialization variables

        //Used to keep track of position updates
        private Vector3 position;
        //contains our end position so we know where to go
        private Vector3 endPosition; 
        //used to keep track/update our physics body
        private PhysicsBody physicsBody;
        //stores our pendulum for updating our x position
        private Pendulum pendulumX;
        //stores our pendulum for updating our Y position
        private Pendulum pendulumY;
        //stores our pendulum for updating our Z position
        private Pendulum pendulumZ;
        //how long it takes to travel  back and forth.
        private float lifeCycle;

        #endregion
    
        public MerryGoRound(Vector3 endPosition,float lifeCycle)
        {
            this.endPosition = endPosition;
            this.lifeCycle = lifeCycle;
        }

        /// <summary>
        /// Initializes the class initalizing our pendulum variables
        /// </summary>
        public override void Initialize()
        {
            //grabs transform information so we can update and find our starting positions
            physicsBody = OwnerEntity.GetComponent<PhysicsBody>();
            position = physicsBody.Position;
            //convert the end position to add position informations
            //create our pendulum variables
            pendulumX = new Pendulum(position.X, position.X + endPosition.X, lifeCycle, 0);
            pendulumY = new Pendulum(position.Y, position.Y + endPosition.Y, lifeCycle, 0);
            pendulumZ = new Pendulum(position.Z, position.Z + endPosition.Z, lifeCycle, .5f);
        }

        public override void Update(GameTime gametime)
        {
            //update our pendulum for each axis
            pendulumX.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            pendulumY.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            pendulumZ.Update((float)gametime.ElapsedGameTime.TotalMilliseconds);
            //stores pendulum variables back into our physics body so can update the object's actual position
            position.X = pendulumX.val;
            position.Y = pendulumY.val;
            position.Z = pendulumZ.val;
            //stores our position in the phyiscs body
            physicsBody.Position = position;
            
        }

    }
}
