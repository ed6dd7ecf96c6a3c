/*
 * Bobs the object from its start height, rising 0.2 units over 0.4 seconds and falling back,
 * repeatedly.
 */
using UnityEngine;

namespace PelroRex.Town
{
public class ChTouch : MonoBehaviour {

	private Vector3 defaultPos;

	private void Start(){
		this.defaultPos = this.transform.position;
	}

	private void Update(){
		this.transform.position = new Vector3(transform.position.x,defaultPos.y + Mathf.PingPong(Time.time/2f,0.2f),transform.position.z);


	}



}

}
