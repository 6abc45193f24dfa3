/*
 * Weights choosing the mask channel: alpha, one color, or gray.
 */
using UnityEngine;

namespace SoftMasking {
    public static class MaskChannel {
        public static Color alpha = new Color(0, 0, 0, 1);

        public static Color red = new Color(1, 0, 0, 0);
        public static Color green = new Color(0, 1, 0, 0);
        public static Color blue = new Color(0, 0, 1, 0);
        /// <summary>
        /// One third per color channel, so the three weights sum to one.
        /// </summary>
        public static Color gray = new Color(1, 1, 1, 0) / 3f;
    }
}
