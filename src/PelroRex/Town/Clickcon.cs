/*
 * Forwards a UI pointer click on this object to the assigned TownEventHandler, passing this
 * GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PelroRex.Town
{

public class Clickcon : MonoBehaviour , IPointerClickHandler
{
    public TownEventHandler handler;
    public int index;
    private void Start() {
        
    }

    private void Update() {

    }

    public void OnPointerClick(PointerEventData data) {
		Debug.Log("Clickcon:OnPointerClick");
        handler.OnCharaClick(gameObject);
    }
}



}
