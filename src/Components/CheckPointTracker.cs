/*
 * Records where a character respawns. Checkpoint 0 marks the level start and sets both the current
 * and the initial records. Higher checkpoints advance only the current record, and only in
 * practice mode. Outside practice mode, GetSpawnPoint and GetRotation reset the current record to
 * the initial one, so respawns always return to checkpoint 0.
 */
using Microsoft.Xna.Framework;

namespace ZenreZo.Components
{
    class CheckPointTracker : Component
    {
        public int currentCheckpoint { get; private set; }
        public Vector3 currentPosition { get; private set; }
        public Quaternion currentRotation { get; private set; }

        Character ownerCharacter;

        int initialCheckpoint;
        Vector3 initialPosition;
        Quaternion initialRotation;

        public override void Initialize()
        {
            // -1 means no checkpoint has been reached yet, so in practice mode the first positive
            // checkpoint passes the <= check.
            currentCheckpoint = -1;
            currentPosition = new Vector3(00, 20, 00);
            currentRotation = new Quaternion(0, 0, 0, 0);

            initialCheckpoint = -1;
            initialPosition = new Vector3(00, 20, 00);
            initialRotation = new Quaternion(0, 0, 0, 0);

            ownerCharacter = (Character)OwnerEntity;
        }

        public void UpdateCheckpoint(Vector3 position, Quaternion rotation, int number)
        {
            // Checkpoint 0 is always accepted, even when it is reached again, and it resets the
            // initial record too.
            if (number == 0)
            {
                currentCheckpoint = number;
                currentPosition = position;
                currentRotation = rotation;

                initialCheckpoint = number;
                initialPosition = position;
                initialRotation = rotation;
            }
            else
            {
                // Repeated or earlier checkpoints are ignored. For example, after reaching 3,
                // touching 2 or 3 again changes nothing and plays no sound.
                if (number <= currentCheckpoint)
                    return;

                if (!LevelManager.Instance.IsPracticeMode)
                    return;
            }

            currentCheckpoint = number;
            currentPosition = position;
            currentRotation = rotation;


            // Play  checkpoint flag sound
            if (number != 0)
            {
                AudioController.PlayClip("MenuSwitch", false);
            }
        }

        public Vector3 GetSpawnPoint()
        {
            if (!LevelManager.Instance.IsPracticeMode)
            {
                currentCheckpoint = initialCheckpoint;
                currentPosition = initialPosition;
            }
            // Spawns 5 units above the stored point; the default (0, 20, 0), for example, gives
            // (0, 25, 0).
            return currentPosition + new Vector3(0, 5, 0);
        }

        public Quaternion GetRotation()
        {
            if (!LevelManager.Instance.IsPracticeMode)
            {
                currentRotation = initialRotation;
            }
            return currentRotation;
        }
    }
}
