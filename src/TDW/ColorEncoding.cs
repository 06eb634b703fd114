using UnityEngine;

namespace TDW
{
    /// <summary>
    /// Segmentation colours, the same on every run.
    /// </summary>
    public static class ColorEncoding
    {
        /// <summary>
        /// The low three bytes of id as red, green and blue, so ids that differ in them get different colours.
        /// </summary>
        public static Color EncodeIDAsColor(int id)
        {
            return new Color(((id >> 16) & 255) / 255f, ((id >> 8) & 255) / 255f, (id & 255) / 255f);
        }

        /// <summary>
        /// The colour of the tag's FNV-1a hash (string.GetHashCode differs between runs).
        /// </summary>
        public static Color EncodeTagAsColor(string tag)
        {
            uint hash = 2166136261;
            foreach (char c in tag)
            {
                hash = (hash ^ c) * 16777619;
            }

            return EncodeIDAsColor((int)hash);
        }
    }
}
