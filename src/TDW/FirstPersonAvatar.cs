/*
 * Moves a character-controller avatar from the keyboard axes and turns it from the mouse axes,
 * once per NetworkManager physics step and not once per rendered frame. Init must run first, since
 * move speed, look speed and look limit start at zero and the avatar would neither move nor turn.
 * Vertical look tilts only the image sensor, while horizontal look yaws the whole body, so
 * movement follows yaw but never pitch.
 */
using UnityEngine;

namespace TDW
{
    /// <summary>A first-person avatar moved and turned by keyboard and mouse input.</summary>
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonAvatar : AvatarBase
    {
        [SerializeField] private CharacterController characterController;

        private float rotationX;
        private float moveSpeed;
        private float lookSpeed;
        private float lookXLimit;

        public void Init(float height, float cameraHeight, float radius, float slopeLimit, bool detectCollisions, float moveSpeed, float lookSpeed, float lookXLimit)
        {
            // The sensor sits at half of cameraHeight, so a cameraHeight of 1.6 puts it 0.8 above
            // the avatar's origin.
            ImageSensor.transform.localPosition = new Vector3(0, cameraHeight / 2f, 0);
            characterController.detectCollisions = detectCollisions;
            characterController.height = height;
            characterController.radius = radius;
            // The skin width is a tenth of the radius, so a radius of 0.5 gives 0.05.
            characterController.skinWidth = radius * 0.1f;
            characterController.slopeLimit = slopeLimit;
            this.moveSpeed = moveSpeed;
            this.lookSpeed = lookSpeed;
            this.lookXLimit = lookXLimit;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Each subscription here is undone in OnDisable, so a disabled avatar stops stepping.
            NetworkManager.onSimulatePhysics += Step;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            NetworkManager.onSimulatePhysics -= Step;
        }

        private void Step()
        {
            // Move.
            characterController.Move((transform.forward * moveSpeed * Input.GetAxis("Vertical") + transform.right * moveSpeed * Input.GetAxis("Horizontal")) * Time.fixedDeltaTime);

            // Rotate vertically.
            rotationX += -Input.GetAxis("Mouse Y") * lookSpeed * Time.fixedDeltaTime;
            // The accumulated pitch is clamped, so a lookXLimit of 45 keeps it between -45 and 45
            // degrees.
            rotationX = Mathf.Clamp(rotationX, -lookXLimit, lookXLimit);
            ImageSensor.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);

            // Rotate horizontally.
            transform.rotation *= Quaternion.Euler(0, Input.GetAxis("Mouse X") * lookSpeed * Time.fixedDeltaTime, 0);
        }
    }
}
