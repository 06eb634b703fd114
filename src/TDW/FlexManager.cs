using System.Collections.Generic;
using NVIDIA.Flex;

namespace TDW
{
    /// <summary>
    /// The Flex containers made by CreateFlexContainer, by id.
    /// </summary>
    public class FlexManager : Singleton<FlexManager>
    {
        public Dictionary<int, FlexContainer> containers = new Dictionary<int, FlexContainer>();
    }
}
