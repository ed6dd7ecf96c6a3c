/*
 * Swings the Ch transform left and right along a sine of rotateAngle, which grows by speed each
 * frame. It mirrors Ch through localScale.x so that it faces the way it is moving.
 */
using UnityEngine;
public class Download : MonoBehaviour {
	
	public RectTransform Ch;
	private float rotateAngle;
	private float radius = 50;
	private float height;
	public float speed;
    public bool stopflag;
    private float defsin;
    private float nowsin;
    private Vector3 scale;

	// Use this for initialization
	void Start () {
       defsin = Mathf.Sin(rotateAngle) * radius;
	}
	
	// Update is called once per frame
	void Update () {
       defsin = Mathf.Sin(rotateAngle) * radius;
        Ch.position = new Vector3(
            Mathf.Sin(rotateAngle) * radius,
            height,
            Ch.position.z
            );
        rotateAngle += speed;
        nowsin = Mathf.Sin(rotateAngle) * radius;
        Debug.Log(defsin - nowsin);
        scale = Ch.localScale;
        // defsin is the sine before the step and nowsin is the sine after it. A difference of zero
        // or less means x is rising or unchanged, so the sprite is mirrored to -2.
        if(defsin-nowsin <= 0){
            scale.x = -2;
        }else{
            scale.x = 2;
        }
        Ch.localScale = scale;
	}
}
