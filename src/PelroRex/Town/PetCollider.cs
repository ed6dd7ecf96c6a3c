/*
 * While a collider tagged Chara or Pet stays in this trigger, each physics step passes the
 * direction from the parent to that collider, and the distance to its nearest bounds point, to the
 * parent's PetAct.roundStep.
 */
using UnityEngine;

using PelroRex.Lib.View;

namespace PelroRex.Town {
    public class PetCollider : MonoBehaviour {
        void OnTriggerStay(Collider other) {
            if(other.transform.tag == "Chara" || other.transform.tag == "Pet") {
                var npos = other.ClosestPointOnBounds (transform.parent.position);
                Vector3 dir	= other.transform.position - transform.parent.position;
                float dist = Vector3.Distance (npos, transform.parent.position);

                var pa = transform.parent.gameObject.GetComponent<PetAct>();
                pa.roundStep(dir, dist);
            }
        }
    }
}
