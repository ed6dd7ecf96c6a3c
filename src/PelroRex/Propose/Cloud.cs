/*
 * Moves a cloud right by 0.1 every frame. Once x reaches 120, it puts the cloud back near -120
 * with a random height change and a new size.
 */
using System;
using UnityEngine;

namespace PelroRex.Propose
{
    public class Cloud : MonoBehaviour
    {
        
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        var _mypos = this.gameObject.transform.position;
        this.gameObject.transform.position = new Vector3(_mypos.x + 0.1f,_mypos.y,_mypos.z);
        if(this.gameObject.transform.position.x >= 120){
            float random_x = UnityEngine.Random.Range(-2.0f,2.0f);
            float random_y = UnityEngine.Random.Range(-3.0f,3.0f);
            // The y offset is added to the current height, so height wanders further with each
            // wrap. x always restarts within 2 of -120.
            this.gameObject.transform.position = new Vector3(-120 + random_x,_mypos.y + random_y,_mypos.z);
            float random_scale = UnityEngine.Random.Range(0.0f,0.5f);
            this.gameObject.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
            // The scale is set anew from 1.0 to 1.5 and does not build on the old one. For
            // example, a draw of 0.2 gives 1.2 on all three axes.
            this.gameObject.transform.localScale = new Vector3(1.0f + random_scale,1.0f + random_scale,1.0f + random_scale);
        }
	}
    }
}
