// Plain stand-in of the Unity engine: audio mixers and their groups (no sound is mixed).
using System.Linq;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>
        /// The mixer's groups (not engine API: asset descriptors may set it). Every mixer has its root group
        /// "Master".
        /// </summary>
        public AudioMixerGroup[] groups = { new AudioMixerGroup { name = "Master" } };

        /// <summary>
        /// The groups whose name contains the sub-path.
        /// </summary>
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            return groups.Where(g => g.name.Contains(subPath)).ToArray();
        }
    }

    public class AudioMixerGroup : Object
    {
    }
}
