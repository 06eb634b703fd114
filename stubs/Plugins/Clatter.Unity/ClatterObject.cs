// Plain stand-in of the Clatter plug-in's ClatterObject (Clatter.Unity): the collision settings shared by all objects.
using Clatter.Core;
using UnityEngine;

namespace Clatter.Unity
{
    public class ClatterObject : MonoBehaviour
    {
        public static float minSpeed;
        public static float areaNewCollision;
        public static float scrapeAngle;
        public static float impactAreaRatio;
        public static float rollAngularSpeed;
        public static float maxContactSeparation;
        public static bool filterDuplicates;
        public static int maxNumContacts;
        public static AudioEventType rollSubstitute;

        /// <summary>
        /// The audio data of anything that has no ClatterObject (the environment).
        /// </summary>
        public static ClatterObjectData defaultObjectData;
    }
}
