// Plain stand-in of the Final IK plug-in: solver managers stepped by hand; the solvers leave the bones' pose as it is.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    [Serializable]
    public class IKSolver
    {
        public delegate void UpdateDelegate();

        /// <summary>
        /// Fired after each solver update.
        /// </summary>
        public event UpdateDelegate OnPostUpdate;

        public void Update()
        {
            OnPostUpdate?.Invoke();
        }
    }

    [Serializable]
    public class IKEffector
    {
        public Transform bone;
    }

    [Serializable]
    public class IKSolverFullBodyBiped : IKSolver
    {
        public IKEffector leftHandEffector = new IKEffector();
        public IKEffector rightHandEffector = new IKEffector();
    }

    [Serializable]
    public class IKSolverLookAt : IKSolver
    {
        public Transform target;
    }

    public abstract class SolverManager : MonoBehaviour
    {
        /// <summary>
        /// Runs one solver update by hand.
        /// </summary>
        public void Step()
        {
            GetIKSolver().Update();
        }

        public abstract IKSolver GetIKSolver();
    }

    public class FullBodyBipedIK : SolverManager
    {
        public IKSolverFullBodyBiped solver = new IKSolverFullBodyBiped();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }

    public class LookAtIK : SolverManager
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }

    public class CCDIK : SolverManager
    {
        public IKSolver solver = new IKSolver();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }
}
