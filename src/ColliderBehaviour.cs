using UnityEngine;

public class ColliderBehaviour : MonoBehaviour {

	public ColliderBehaviour(){
		
	}

		// Use this for initialization
		private void Start () {
		}
		
		// Update is called once per frame
		private void Update () {

		}

/// <summary>
/// Enabled only while a camera renders this object.
/// </summary>
private void OnBecameVisible() {
	this.enabled = true;
}
 
void OnBecameInvisible(){
	this.enabled = false;
}

}
