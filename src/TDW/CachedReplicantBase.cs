/*
 * Per-step logic shared by replicants. Each Update steps the IK solvers in array order, applies
 * any held objects and runs the subclass hook. It then writes the world position, rotation and
 * forward vector of the root and of every body part into flat float arrays, together with local
 * position and rotation arrays, and finally updates each part's collision listener. Subclasses
 * must size those arrays and fill bodyParts and solvers before calling SetTransformData, because
 * the base starts them empty. The look-at target is set up on the look-at solver's first
 * post-update: the subclass target is parented to the replicant, placed from the head, and the
 * handler then unsubscribes.
 */
using RootMotion;
using RootMotion.FinalIK;
using TDW.Replicant;
using UnityEngine;

namespace TDW
{
    public abstract class CachedReplicantBase : CachedHumanoid
    {
        public CachedReplicantBodyPart[] bodyParts;
        //Used for Final IK
        public LookAtIK lookAtIK;
        /// <summary>
        /// Two slots; null entries are skipped in Update.
        /// </summary>
        public HeldObject[] heldObjects = new HeldObject[2];
        public float[] positions = new float[0];
        public float[] rotations = new float[0];
        public float[] forwards = new float[0];
        public Vector3[] localPositions = new Vector3[0];
        public Quaternion[] localRotations = new Quaternion[0];
        public SolverManager[] solvers = new SolverManager[0];

        protected CachedReplicantBase(GameObject go, int id) : base(go, id)
        {
            // Throws if the hierarchy has no SkinnedMeshRenderer.
            go.GetComponentInChildren<SkinnedMeshRenderer>().forceMatrixRecalculationPerRender = true;
            
            lookAtIK = go.GetComponentInChildren<LookAtIK>();
            // Runs after the solver's first update and removes itself there, so the target is set
            // up exactly once.
            lookAtIK.solver.OnPostUpdate += InitializeLookAtTarget;
        }

        public abstract GameObject GetHead();

        public abstract void SetStatus(byte status);

        public abstract Transform GetHand(Robotics.Arm arm);

        public abstract Transform GetEffector(Robotics.Arm arm);

        protected abstract void DoBeforeTransformData();
        
        protected abstract Vector3 GetInitialLookAtTargetPosition(Transform head);

        protected abstract Transform GetLookAtTarget();

        public void Update()
        {
            for (int i = 0; i < solvers.Length; i++)
            {
                solvers[i].Step();
            }

            for (var i = 0; i < heldObjects.Length; i++)
            {
                if (heldObjects[i] != null)
                {
                    heldObjects[i].Set();
                }
            }

            // The subclass hook runs after the solvers and held objects and before the transforms
            // are recorded, so the arrays reflect this step's final pose.
            DoBeforeTransformData();
            SetTransformData();
            
            foreach (var bodyPart in bodyParts)
            {
                bodyPart.collisionListener.Update();
            }
        }

        /// <summary>
        /// Write cursors into the flat arrays, reset at the start of each SetTransformData.
        /// </summary>
        private int positionsIndex;
        private int rotationsIndex;

        public void SetTransformData()
        {
            positionsIndex = 0;
            rotationsIndex = 0;
            // World data for transform k sits at positions[3k..3k+2] and rotations[4k..4k+3],
            // where k = 0 is the root and k = i + 1 is body part i. For example, body part 2 uses
            // positions[9..11] and rotations[12..15].
            AddTransform(go, 0);
            for (var i = 0; i < bodyParts.Length; i++)
            {
                AddTransform(bodyParts[i].go, i);
            }
        }

        private void AddTransform(GameObject go, int localIndex)
        {
            positions[positionsIndex] = go.transform.position.x;
            positions[positionsIndex + 1] = go.transform.position.y;
            positions[positionsIndex + 2] = go.transform.position.z;
            
            // The quaternion is stored in x, y, z, w order.
            rotations[rotationsIndex] = go.transform.rotation.x;
            rotations[rotationsIndex + 1] = go.transform.rotation.y;
            rotations[rotationsIndex + 2] = go.transform.rotation.z;
            rotations[rotationsIndex + 3] = go.transform.rotation.w;
            
            // Forward vectors share the position cursor, so they line up with positions slot for
            // slot.
            forwards[positionsIndex] = go.transform.forward.x;
            forwards[positionsIndex + 1] = go.transform.forward.y;
            forwards[positionsIndex + 2] = go.transform.forward.z;

            localPositions[localIndex] = go.transform.localPosition;
            localRotations[localIndex] = go.transform.localRotation;
            
            positionsIndex += 3;
            rotationsIndex += 4;
        }

        private void InitializeLookAtTarget()
        {
            var t = GetLookAtTarget();
            t.parent = go.transform;
            lookAtIK.solver.target = t;
            // The target is assigned before it is positioned, because the position is set through
            // the solver's target reference.
            lookAtIK.solver.target.position = GetInitialLookAtTargetPosition(GetHead().transform);
            lookAtIK.solver.OnPostUpdate -= InitializeLookAtTarget;
        }
    }
}
