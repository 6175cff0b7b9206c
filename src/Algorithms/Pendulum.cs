/*
 * Swings val back and forth between two positions: Update advances a normalised time by
 * elapsed/duration, eases it with a smoothstep curve, and at the end of each sweep swaps the
 * endpoints and restarts from time 0. val stays 0 until the first Update.
 */
using System;
using Microsoft.Xna.Framework;

namespace ZenreZo.Algorithms
{
	class Pendulum
	{
        public float val { get; private set; }

		private float startPos;
		private float endPos;
		private float duration;
		private float currentTime;
		
		public Pendulum( float startPos, float endPos, float duration, float startTime = 0.0f )
		{
			if( duration <= 0 )
			{
				throw new System.Exception( "You cannot give a negative or 0 value to the lifecycle" );
			}

			this.startPos = startPos;
			this.endPos = endPos;
			this.duration = duration;
			this.currentTime = startTime;

            this.val = 0;
		}

		public static float InterpolatePosition( float startPos, float endPos, float currentTime )
		{
			// The smoothstep 3t²−2t³ eases in and out; e.g. start 0, end 10 and t 0.5 give 0.25·2
			// = 0.5, so the result is 5.
			return
				startPos + (endPos - startPos) *
				(float)(Math.Pow( currentTime, 2 ) * (3 - 2 * currentTime));
		}

		public void Update(float elapsedTime)
		{
			currentTime += elapsedTime / duration;
			
			// Any time past 1 is dropped rather than carried into the next sweep.
			if( currentTime >= 1.0f )
				InvertTimeTable();

            this.val = InterpolatePosition( startPos, endPos, currentTime );
		}

		private void InvertTimeTable()
		{
            float buffer = startPos;
            startPos = endPos;
            endPos = buffer;
		 
			currentTime = 0.0f;
		}
	}
}
