/*
 * Sends each rendered camera image through the wipeCircle material before it reaches the screen.
 */
using UnityEngine;


public class PostEffect : MonoBehaviour {
	
	public Material wipeCircle;

	void OnRenderImage(RenderTexture src, RenderTexture dest)
	{
	Graphics.Blit (src, dest, wipeCircle);
	}
}
