/*
 * Caches a humanoid replicant driven by a full-body biped IK solver and the base's look-at solver.
 * Its body parts are every GameObject that has a collider plus the hand_l, hand_r and head bones,
 * sorted by name. The constants 0, 1 and 2 for left hand, right hand and head assume those three
 * sort first. Each part gets an id from a Random seeded with the replicant's id, and only the
 * parts after the head index listen for collisions. The transform buffers are sized for a root
 * plus 14 parts and are filled once here, then again on every Update. When an animation ends on
 * its own, the status is reset to idle.
 */
using System;
using System.Linq;
using RootMotion;
using RootMotion.FinalIK;
using TDW.Replicant;
using UnityEngine;

namespace TDW
{
    public class CachedReplicant : CachedReplicantBase
    {
        //Constants for array assignment BAKED IN VRIK COMPOSER
        public const int NUM_BODY_PARTS = 14;
        public const int INDEX_HAND_LEFT = 0;
        public const int INDEX_HAND_RIGHT = 1;
        private const int INDEX_HEAD = 2;
        
        public FullBodyBipedIK fullBodyIK;

        public ReplicantAnimation animation;

        public CachedReplicant(GameObject go, int id) : base(go, id)
        {
            var colliderObjects = go.GetComponentsInChildren<Collider>().Select(c => c.gameObject).ToList();
            colliderObjects.Add(go.transform.FindDeepChild("hand_l").gameObject);
            colliderObjects.Add(go.transform.FindDeepChild("hand_r").gameObject);
            colliderObjects.Add(go.transform.FindDeepChild("head").gameObject);
            // The fixed indices below depend on this name ordering.
            colliderObjects = colliderObjects.OrderBy(c => c.name).ToList();

            fullBodyIK = go.GetComponent<FullBodyBipedIK>();
            // Update steps the solvers in this order: full-body IK first, then look-at.
            solvers = new SolverManager[] {fullBodyIK, lookAtIK};
            bodyParts = new CachedReplicantBodyPart[colliderObjects.Count];
            var rng = new System.Random(id);
            for (int i = 0; i < colliderObjects.Count; i++)
            {
                // The first three entries (both hands and the head) are created with collision
                // listening off; the rest have it on.
                bodyParts[i] = new CachedReplicantBodyPart(id, colliderObjects[i], rng.Next(), i > INDEX_HEAD);
            }
            
            // 45 = 15 transforms x 3 and 60 = 15 x 4, which fits the root plus NUM_BODY_PARTS
            // parts in SetTransformData.
            positions = new float[45];
            rotations = new float[60];
            forwards = new float[45];
            localPositions = new Vector3[NUM_BODY_PARTS];
            localRotations = new Quaternion[NUM_BODY_PARTS];
            // Fills the buffers right away, so they hold data before the first Update.
            SetTransformData();
        }

        public override void ListenForCollisions(bool enter, bool stay, bool exit, int collisionTypes)
        {
            foreach (CachedReplicantBodyPart o in bodyParts)
            {
                o.ListenForCollisions(enter, stay, exit, collisionTypes);
            }
        }

        public override void EndAnimation()
        {
            base.EndAnimation();
            // Runs after the base hook, so an animation that finishes on its own leaves the
            // replicant idle.
            SetStatus((byte)TDWInput.RESPONSE_CODES.IDLE);
        }

        public override GameObject GetHead()
        {
            // Index 2 is the head because of the name sort in the constructor.
            return bodyParts[INDEX_HEAD].go;
        }

        public override void SetStatus(byte status)
        {
            TDWInput.SendReplicantsCommand<CachedReplicant>.SetStatus(id, status);
        }

        public override Transform GetHand(Robotics.Arm arm)
        {
            // Returns the hand body part's transform; GetEffector below returns the IK effector
            // bone instead.
            return arm == Robotics.Arm.left ? bodyParts[INDEX_HAND_LEFT].go.transform : bodyParts[INDEX_HAND_RIGHT].go.transform;
        }

        public override Transform GetEffector(Robotics.Arm arm)
        {
            return arm == Robotics.Arm.left ? fullBodyIK.solver.leftHandEffector.bone : fullBodyIK.solver.rightHandEffector.bone;
        }

        protected override void DoBeforeTransformData()
        {
            // Nothing runs when no animation is assigned.
            animation?.Update(this);
        }

        protected override Vector3 GetInitialLookAtTargetPosition(Transform head)
        {
            // Starts the target 1.1 units ahead of the head along its forward direction.
            return head.transform.position + head.transform.forward * 1.1f;
        }

        protected override Transform GetLookAtTarget()
        {
            // Creates a new GameObject on each call; the base calls it only once, the first time
            // the look-at solver updates.
            return new GameObject("look_at_target").transform;
        }
    }
}
