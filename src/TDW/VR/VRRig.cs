using System.Collections.Generic;
using UnityEngine;

namespace TDW.VR
{
    /// <summary>
    /// The root script of a VR rig prefab.
    /// </summary>
    public abstract class VRRig : MonoBehaviour
    {
        /// <summary>The camera of the headset.</summary>
        public Camera headCamera;
        /// <summary>The tracked head; attached avatars follow it.</summary>
        public Transform head;
        /// <summary>Shown in front of the head camera while a scene loads.</summary>
        public GameObject loadingScreen;
        /// <summary>The IDs of the objects grasped by the left hand in the last step.</summary>
        public List<int> graspedByLeftHand = new List<int>();
        /// <summary>The IDs of the objects grasped by the right hand in the last step.</summary>
        public List<int> graspedByRightHand = new List<int>();

        /// <summary>Called by VRManager once the rig is in the scene.</summary>
        public abstract void Init();

        /// <summary>Called by VRManager before the rig is destroyed.</summary>
        public abstract void DestroyRig();

        public abstract void Teleport(Vector3 position);
    }
}
