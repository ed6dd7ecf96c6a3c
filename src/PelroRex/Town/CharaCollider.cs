/*
 * While a Chara or Pet collider overlaps this trigger, passes the parent's direction to it and its
 * distance to the nearest bound point to the parent's CharaAct, which turns them into a push.
 */
using PelroRex.Lib.Model;
using PelroRex.Lib.View;
using PelroRex.Lib;
using UnityEngine;

namespace PelroRex.Town
{
public class CharaCollider : MonoBehaviour {

	private void OnTriggerStay(Collider other){
		

		if(other.transform.tag == "Chara" || other.transform.tag == "Pet"){
			Vector3 closest = other.ClosestPointOnBounds(base.transform.parent.position);
			Vector3 distance = other.transform.position - base.transform.parent.position;

			float tdist = Vector3.Distance(closest,base.transform.parent.position);

			CharaAct chact = (base.transform.parent).gameObject.GetComponent<CharaAct>();
			chact.roundStep(distance,tdist);
		}
		
	}
}

}
