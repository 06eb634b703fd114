/*
 * Fits the replicant base to a wheelchair rig whose body parts, head, hands and look-at target
 * come from a WheelchairReplicant component. It sizes the transform buffers for the root plus each
 * body part, and creates body parts that all listen for collisions, with ids from a Random seeded
 * by the replicant id. It collects two CCD IK solvers and a look-at solver in stepping order. The
 * per-step work before transforms are recorded is handed to the component's DoUpdate.
 */
using System;
using System.Linq;
using RootMotion;
using RootMotion.FinalIK;
using TDW.Replicant;
using UnityEngine;

namespace TDW
{
    public class CachedWheelchairReplicant : CachedReplicantBase
    {
        public readonly WheelchairReplicant wheelchairReplicant;
        public CachedWheelchairReplicant(GameObject go, int id) : base(go, id)
        {
            wheelchairReplicant = go.GetComponentInChildren<WheelchairReplicant>();
            // The target heading starts equal to the current yaw.
            wheelchairReplicant.targetRotation = go.transform.eulerAngles.y;
            // One extra slot for the root. Example: 10 parts give 11 transforms, so 33 position
            // floats and 44 rotation floats.
            var numBodyParts = wheelchairReplicant.bodyParts.Length + 1;
            positions = new float[numBodyParts * 3];
            localPositions = new Vector3[numBodyParts];
            forwards = new float[numBodyParts * 3];
            rotations = new float[numBodyParts * 4];
            localRotations = new Quaternion[numBodyParts];
            var rng = new System.Random(id);
            bodyParts = wheelchairReplicant
                .bodyParts.Select(b => new CachedReplicantBodyPart(id, b.gameObject, rng.Next(), true)).ToArray();
            solvers = new SolverManager[3];
            // Requires at least two CCDIK components; the first two in hierarchy order are stepped
            // first and second.
            var cyclicIK = go.GetComponentsInChildren<CCDIK>();
            solvers[0] = cyclicIK[0];
            solvers[1] = cyclicIK[1];
            // The look-at solver is stepped last, after both CCD solvers.
            solvers[2] = go.GetComponentInChildren<LookAtIK>();
            SetTransformData();
        }

        public override GameObject GetHead()
        {
            return wheelchairReplicant.head.gameObject;
        }

        public override void SetStatus(byte status)
        {
            TDWInput.SendReplicantsCommand<CachedWheelchairReplicant>.SetStatus(id, status);
        }

        public override Transform GetHand(Robotics.Arm arm)
        {
            return arm == Robotics.Arm.left ? 
                wheelchairReplicant.leftHand : wheelchairReplicant.rightHand;
        }

        public override Transform GetEffector(Robotics.Arm arm)
        {
            // On this rig the IK effector is the hand transform itself.
            return GetHand(arm);
        }

        protected override void DoBeforeTransformData()
        {
            wheelchairReplicant.DoUpdate();
        }

        protected override Vector3 GetInitialLookAtTargetPosition(Transform head)
        {
            // A point 0.3 units ahead of the root in its local space, with a local height equal to
            // the head's world height.
            return go.transform.TransformPoint(new Vector3(0, head.transform.position.y, 0.3f));
        }

        protected override Transform GetLookAtTarget()
        {
            return wheelchairReplicant.lookAtTarget;
        }
    }
}
