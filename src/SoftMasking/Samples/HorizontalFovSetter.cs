/*
 * Sets the camera's vertical field of view each frame from a horizontal value and the current
 * aspect.
 */
using UnityEngine;

namespace SoftMasking.Samples {
    [RequireComponent(typeof(Camera))]
    public class HorizontalFovSetter : MonoBehaviour {
        public float horizontalFov;
        private Camera _camera;

        public void Awake() {
            _camera = GetComponent<Camera>();
        }

        /// <summary>
        /// Example: 90 at aspect 1.5 gives 60.
        /// </summary>
        public void Update() { _camera.fieldOfView = horizontalFov / _camera.aspect; }
    }
}
