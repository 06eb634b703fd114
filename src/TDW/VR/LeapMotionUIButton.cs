using UnityEngine;
using Leap.Unity.Interaction.PhysicsHands;

namespace TDW.VR
{
    public class LeapMotionUIButton : MonoBehaviour
    {
        /// <summary>
        /// At 2 per second, a press needs about half a second of contact by one bone.
        /// </summary>
        private const float COLOR_LERP_SPEED = 2f;


        public System.Action onPress;

        [SerializeField]
        /// <summary>The mesh renderer of this UI button.</summary>
        MeshRenderer meshRenderer;
        [SerializeField]
        /// <summary>The default color of the button.</summary>
        Color defaultColor;

        /// <summary>The lighter color of the button.</summary>
        Color lighterColor;
        /// <summary>Lerp from <see cref="defaultColor"/> to <see cref="lighterColor"/> over time as the button is pressed more.</summary>
        float colorLerp;
        /// <summary>
        /// none goes to beingPressed when a hand bone enters, and to pressed once the lerp passes
        /// 1. Any state returns to none when a bone leaves.
        /// </summary>
        enum ButtonState
        {
            none,
            beingPressed,
            pressed
        }
        ButtonState state;

        /// <summary>Set the button to the default color.</summary>
        public void SetDefaultColor()
        {
            // Renderer.material gives this button its own material instance, so other buttons keep
            // their colour.
            meshRenderer.material.SetColor("_Color", defaultColor);
            colorLerp = 0;
            state = ButtonState.none;
        }

        /// <summary>Show the button mesh.</summary>
        public void Show()
        {
            gameObject.SetActive(true);
        }

        /// <summary>Hide the button mesh.</summary>
        public void Hide()
        {
            gameObject.SetActive(false);
        }

        void Awake()
        {
            // 60% of the way to white, computed once from the serialized default.
            lighterColor = Color.Lerp(defaultColor, Color.white, 0.6f);
        }

        void OnTriggerEnter(Collider other)
        {
            // Only colliders carrying a PhysicsBone count as a hand.
            if (state == ButtonState.none && other.GetComponent<PhysicsBone>() != null)
            {
                state = ButtonState.beingPressed;
            }
        }

        void OnTriggerStay(Collider other)
        {
            if (state == ButtonState.beingPressed && other.GetComponent<PhysicsBone>() != null)
            {
                // This runs once per overlapping bone each physics step, so several bones fill the
                // lerp faster.
                colorLerp += Time.deltaTime * COLOR_LERP_SPEED;
                if(colorLerp > 1f)
                {
                    colorLerp = 1f;
                    // Moving to pressed stops further filling, so onPress fires once per press.
                    state = ButtonState.pressed;
                    onPress?.Invoke();
                }
                meshRenderer.material.SetColor("_Color", Color.Lerp(defaultColor, lighterColor, colorLerp));
            }
        }

        void OnTriggerExit(Collider other)
        {
            // Any one bone leaving resets the press, even if others are still inside.
            if (state != ButtonState.none && other.GetComponent<PhysicsBone>() != null)
            {
                state = ButtonState.none;
                SetDefaultColor();
            }
        }
    }
}
