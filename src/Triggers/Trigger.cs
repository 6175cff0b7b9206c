/*
 * Turns a box volume into a trigger component. The constructor builds a BEPU Box from position,
 * scale and rotation, tags it with the trigger, makes it detect contacts with no collision
 * response and adds it to the physics system. When a body first touches the box, OnCollide raises
 * OnTriggerEnter with that body's Character, subject to Enabled and a team filter. Dispose removes
 * the box unless IsRemoved is set.
 */
using System;
using BEPUphysics;
using BEPUphysics.Entities;
using BEPUphysics.Collidables;
using BEPUphysics.Collidables.MobileCollidables;
using Microsoft.Xna.Framework;
using ZenreZo.Components;
using ZenreZo.Screens;
using ZenreZo.Utility;
using BEPUphysics.EntityStateManagement;
using BEPUphysics.Entities.Prefabs;

namespace ZenreZo.Triggers
{


	public class Trigger : Component
	{
		#region Delegate
		public delegate void TriggerEnter(Character character);

		public event TriggerEnter OnTriggerEnter;

		#endregion

		#region Fields

  
		protected readonly BEPUphysics.Entities.Entity _body;
		#endregion
	    #region Properties

		public bool Enabled { get; set; }
		public bool TriggeredByAi { get; set; }

		/// <summary>
		/// Set this when the body is already out of the physics system, so Dispose doesn't remove
		/// it again.
		/// </summary>
		public bool IsRemoved { get; set; }

		public Vector3 Position
		{
			get
			{
				return _body == null ? Vector3.Zero : _body.Position;
			}
		}

		public Quaternion Rotation
		{
			get
			{
				return _body == null ? Quaternion.Identity : _body.Orientation;
			}
		}
        #endregion

		#region Public Methods

		public BEPUphysics.Entities.Entity GetBody()
		{
			return _body;
		}

		#endregion

		#region Constructors

		public Trigger(NRDataLibrary.Transform transform, bool enabled = true, bool aiTriggered = false) :
		this(transform.Position, transform.Scale, transform.Rotation, enabled, aiTriggered)
		{ }

		public Trigger(Vector3 position, Vector3 scale, Quaternion rotation, bool enabled = true, bool aiTriggered = false)
		{
			Enabled = enabled;
			TriggeredByAi = aiTriggered;

			_body = new Box(position, scale.X, scale.Y, scale.Z)
			{
				Tag = this,
				OrientationMatrix = rotation.RotationMatrix()
			};
			_body.CollisionInformation.Events.DetectingInitialCollision += OnCollide;
			_body.CollisionInformation.CollisionRules.Group = CollisionGroupManager.Instance.Trigger;
			// NoSolver lets pairs be detected while no contact forces are solved, so characters
			// pass through the box.
			_body.CollisionInformation.CollisionRules.Personal = BEPUphysics.CollisionRuleManagement.CollisionRule.NoSolver;

			Game1.Instance.PhysicsSystem.Add(_body);
		}
		#endregion

		private void OnCollide(EntityCollidable sender, Collidable other, BEPUphysics.NarrowPhaseSystems.Pairs.CollidablePairHandler pair )
		{
			if( !Enabled )
				return;

			var entityCollidable = other as EntityCollidable;
			
			if( entityCollidable == null )
				return;
			
			var character = entityCollidable.Entity.Tag as Character;
			// Team 1 characters fire the trigger only when TriggeredByAi is true; e.g. with it
			// false a team 1 character is ignored, while a team 0 character fires it.
			if( character == null || ( character.TeamId == 1 && !this.TriggeredByAi ) )
				return;

			if (OnTriggerEnter != null)
				OnTriggerEnter(character);
		}

		public override void Dispose()
		{
			if (!IsRemoved)
				Game1.Instance.PhysicsSystem.Remove(_body);

			base.Dispose();
		}
	}
}
