/*
 * Runs the camera's rendered image through the wipeCircle material into the output each frame.
 */
using UnityEngine;

namespace PelroRex.Town {
    public class PostEffect : MonoBehaviour {

        public Material wipeCircle;

        void OnRenderImage (RenderTexture src, RenderTexture dest) {
            Graphics.Blit(src, dest, wipeCircle);
        }
    }

}
