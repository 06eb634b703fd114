// Plain stand-in of the NVIDIA Flex plug-in's FlexContainer: no particle simulation runs here.
using UnityEngine;

namespace NVIDIA.Flex
{
    public class FlexContainer : ScriptableObject
    {
        /// <summary>
        /// The CUDA device that the simulation would run on.
        /// </summary>
        public static int cudaDeviceIndex;
    }
}
