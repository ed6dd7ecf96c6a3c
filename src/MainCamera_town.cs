using UnityEngine;

public class MainCamera_town : MonoBehaviour {
	public Vector3 start; // 始点
	public Vector3 end;	  // 終点
	public float deltaX;  // 移動量

	public Camera mainCamera; // main camera

	// Use this for initialization
	void Start () {
       
    }
	
	// Update is called once per frame
    private bool pushflag;
    
	void Update () {
        if(Input.GetMouseButtonDown(0)){
            pushflag = true;
            start = Input.mousePosition;
        }
        if(Input.GetMouseButtonUp(0)){
            pushflag = false;
        }
		if(pushflag) {
			end = Input.mousePosition;
			// Drag distance in screen pixels since the press, recomputed every frame, so dragging
			// left pans the camera right.
			deltaX = (start - end).x; 
		}
		
		// Past either edge, a fixed push of 1 replaces any drag.
		if(mainCamera.transform.position.x < -50) { // undermain map
			deltaX = 1; // Bouncing processing
		}
		
		if(mainCamera.transform.position.x > 31) { // over main map
			deltaX = -1; // Bouncing processing
		}
		
		mainCamera.transform.Translate(deltaX * Time.deltaTime, 0, 0);
		// The pan fades after release: 100, 80, 64 per frame.
		deltaX *= 0.8f; // attenuation rate
	}
}
