/*
 * Once on awake, multiplies the main camera's orthographic size by the design aspect divided by
 * the screen aspect; for example, a screen whose width-to-height ratio is twice the design value
 * halves the size.
 */
using UnityEngine;

namespace PelroRex.Town {
    public class UIcamera : MonoBehaviour {
        void Awake() {
            float design_scl = 1.7786666f;

            float dev_scl = (float)Screen.width/Screen.height;
            float scl = dev_scl/design_scl;

            var uicam = Camera.main;
            float size = uicam.orthographicSize;
            float scllast = 1f/scl;
            uicam.orthographicSize = size*scllast;
        }

        void Start() {
        }

        void Update() {
        }
    }

}
