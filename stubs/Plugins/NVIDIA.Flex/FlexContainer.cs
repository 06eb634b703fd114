// Plain stand-in of the NVIDIA Flex plug-in's FlexContainer: the solver settings; no particle simulation runs here.
using UnityEngine;

namespace NVIDIA.Flex
{
    public class FlexContainer : ScriptableObject
    {
        /// <summary>
        /// The CUDA device that the simulation would run on.
        /// </summary>
        public static int cudaDeviceIndex;

        public float radius;
        public float solidRest;
        public float fluidRest;
        public float staticFriction;
        public float dynamicFriction;
        public float particleFriction;
        public float collisionDistance;
        public float shapeCollisionMargin;
        public int substepCount;
        public int iterationCount;
        public float damping;
        public float drag;
        public Vector4[] planes;
        public float cohesion;
        public float surfaceTension;
        public float viscosity;
        public float vorticityConfinement;
        public float buoyancy;
        public float adhesion;
        public float anisotropyScale;
        public float sleepThreshold;
        public float restitution;

        /// <summary>
        /// False: the container is stepped by its owner, not every frame.
        /// </summary>
        public bool autoSimulation = true;
        public int maxParticles;
        public int maxNeighbors;
    }
}
