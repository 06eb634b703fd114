/*
 * Marks a GameObject as male or female through one public enum field.
 */
using UnityEngine;

namespace TDW
{
    public class SMPLGender : MonoBehaviour
    {
        public Gender gender;

        public enum Gender
        {
            male, female
        }
    }
}
