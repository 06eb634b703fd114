using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Leap.Unity.Interaction.PhysicsHands;

namespace TDW.VR
{
    ///<summary>A Rig using an Oculus Quest headset with a Leap Motion over-head camera for use with the Leap Motion plugin (https://developer-archive.leapmotion.com/unity)</summary>
    public class OculusLeapMotionRig : VRRig
    {
        [Header("Leap Motion")]
        //Physic hand models
        [SerializeField]
        PhysicsHand physicsHandLeft;
        [SerializeField]
        PhysicsHand physicsHandRight;

        ///<summary>All physic hand models</summary>
        [HideInInspector]
        public PhysicsHand[] physicsHands;

        /// <summary>The physic hand provider. Use this to check for grasping with ==IsGraspingObject==.</summary>
        PhysicsProvider physicsProvider;

        /// <summary>Whether the Leap Motion controller detects button0, button1, button2, or button3</summary>
        [HideInInspector]
        public bool[] buttonPresses = new bool[4];

        /// <summary>Object that the physic hands can grasp</summary>
        CachedRigidbodyObject[] cachedRigidbodyObjects = new CachedRigidbodyObject[0];

        ///<summary>Initialize the hands, collect the graspable objects, and subscribe to the physic events.</summary>
        public override void Init()
        {
            // Index 0 is the left hand and index 1 the right.
            physicsHands = new PhysicsHand[2] { physicsHandLeft, physicsHandRight };
            physicsProvider = GetComponentInChildren<PhysicsProvider>();

            // Graspable objects are collected once here; objects cached later are never checked.
            cachedRigidbodyObjects = SimulationManager.Instance.sceneRoot.GetCachedObjects()
                .Where(co => (co is CachedRigidbodyObject))
                .Select(co => (CachedRigidbodyObject)co).ToArray();

            // Step runs on both step events until DestroyRig removes it.
            NetworkManager.onSimulatePhysics += Step;
            TDWInput.StepPhysics.onStep += Step;
        }

        ///<summary>Unsubscribe from the physic events.</summary>
        public override void DestroyRig()
        {
            NetworkManager.onSimulatePhysics -= Step;
            TDWInput.StepPhysics.onStep -= Step;
        }

        ///<summary>Teleport the Oculus Rig. Does not affect the physic hands.</summary>
        public override void Teleport(Vector3 position)
        {
            // Moves the rig that VRManager reports as active.
            Singleton<VRManager>.Instance.activeVRRig.transform.position = position;
        }

        /// <summary>Called when one of the buttons on the Leap Motion UI is pressed.</summary>
        public void Press(int index)
        {
            // index must be 0–3. This class never clears the flag.
            buttonPresses[index] = true;
        }

        ///<summary>Set the unique IDs of any objects grasped by either hand for the last frame.</summary>
        void Step()
        {
            // Both lists are cleared each step, so they hold only the current step's grasps.
            graspedByLeftHand.Clear();
            graspedByRightHand.Clear();

            for (int i = 0; i < cachedRigidbodyObjects.Length; i++)
            {
                // Each object is queried once per hand, two queries per object per step.
                SetGrasped(cachedRigidbodyObjects[i], physicsHandLeft, ref graspedByLeftHand);
                SetGrasped(cachedRigidbodyObjects[i], physicsHandRight, ref graspedByRightHand);
            }
        }

        ///<summary>Set the unique ID of an object grasped by a single hand for the last frame.</summary>
        void SetGrasped(CachedRigidbodyObject co, PhysicsHand hand, ref List<int> ids)
        {
            PhysicsHand grasper;
            if (physicsProvider.IsGraspingObject(co.rigidbody, out grasper))
            {
                // An object counts only for the hand reported as its grasper, so it lands in at
                // most one list.
                if (hand == grasper)
                {
                    ids.Add(co.id);
                }
            }
        }
    }
}
