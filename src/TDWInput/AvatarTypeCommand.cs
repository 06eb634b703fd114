/*
 * Defines commands that need a specific avatar subclass: the base casts the looked-up avatar and
 * hands it to DoAvatar, and the subclasses configure a first-person avatar or swap a simple-body
 * avatar's body.
 */
using TDW;

namespace TDWInput
{
    /// <summary>
    /// Casts the avatar to T and runs DoAvatar. On a missing avatar or a type mismatch it logs an
    /// error and completes.
    /// </summary>
    public abstract class AvatarTypeCommand<T> : AvatarCommand where T : AvatarBase
    {
        public sealed override void Do()
        {
            // The as cast yields null both when Avatar is null and when it is another type, so one
            // check covers both; a missing avatar therefore logs two errors, the lookup's and the
            // cast's.
            var castAvatar = Avatar as T;
            if (castAvatar == null)
            {
                SendLogMessages.LogError("Failed to cast avatar " + avatar_id + " to " + typeof(T),GetType());
                isDone = true;
                return;
            }

            DoAvatar(castAvatar);
            isDone = true;
        }

        protected abstract void DoAvatar(T castAvatar);
    }

    public class SetFirstPersonAvatar : AvatarTypeCommand<FirstPersonAvatar>
    {
        /// <summary>
        /// These fields are passed to FirstPersonAvatar.Init in the order they are declared.
        /// </summary>
        public float height = 1.6f;
        public float camera_height = 1.4f;
        public float radius = 0.5f;
        public float slope_limit = 15.0f;
        public bool detect_collisions = true;
        public float move_speed = 1.5f;
        public float look_speed = 50;
        public float look_x_limit = 45;

        protected override void DoAvatar(FirstPersonAvatar avatar)
        {
            avatar.Init(height, camera_height, radius, slope_limit, detect_collisions, move_speed, look_speed, look_x_limit);
        }
    }

    public class ChangeAvatarBody : SimpleBodyCommand
    {
        public SimpleBodyAvatar.SimpleBodyType body_type;
        protected override void DoAvatar(SimpleBodyAvatar castAvatar)
        {
            castAvatar.SetBody(body_type);
        }
    }

    /// <summary>
    /// Fixes the avatar type to SimpleBodyAvatar for body commands.
    /// </summary>
    public abstract class SimpleBodyCommand : AvatarTypeCommand<SimpleBodyAvatar>
    {

    }
}
