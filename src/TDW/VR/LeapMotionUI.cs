using UnityEngine;

namespace TDW.VR
{
    /// <summary>
    /// We can't use a controller in a Leap Motion build, so we use a UI.
    /// </summary>
    public class LeapMotionUI : MonoBehaviour
    {
        [Header("Buttons")]
        [SerializeField]
        ///<summary>Top button.</summary>
        LeapMotionUIButton button0;
        [SerializeField]
        ///<summary>Bottom button.</summary>
        LeapMotionUIButton button1;
        [SerializeField]
        ///<summary>Left button.</summary>
        LeapMotionUIButton button2;
        [SerializeField]
        ///<summary>Right button.</summary>
        LeapMotionUIButton button3;

        [Header("Rig")]
        [SerializeField]
        OculusLeapMotionRig rig;

        LeapMotionUIButton[] buttons;

        void Awake()
        {
            // Array order fixes the index sent to rig.Press: 0 top, 1 bottom, 2 left, 3 right.
            buttons = new LeapMotionUIButton[4]
            {
                button0, button1, button2, button3
            };

            for (int i = 0; i < buttons.Length; i++)
            {
                // Each lambda needs its own copy; capturing i directly would give every button the
                // final value 4.
                int j = i;
                buttons[i].onPress += () => { rig.Press(j); };
            }
        }

        /// <summary>
        /// Awake runs before OnEnable, so buttons is filled here. Colours and press state reset
        /// whenever the UI is enabled.
        /// </summary>
        void OnEnable()
        {
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].SetDefaultColor();
        }

        /// <summary>
        /// Show all buttons.
        /// </summary>
        public void ShowButtons()
        {
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Show();
        }

        /// <summary>
        /// Hide all buttons
        /// </summary>
        public void HideButtons()
        {
            for (int i = 0; i < buttons.Length; i++)
                buttons[i].Hide();
        }
    }
}
