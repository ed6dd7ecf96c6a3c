using UnityEngine;
using DG.Tweening;

/// <summary>
/// The "OK!" shown when a confession succeeds; when it is over the controller shows the couple
/// (transition).
/// </summary>
public class Kokuhaku_Ok : MonoBehaviour {
    public GameObject controller;
    public float showTime = 2f;

	void Start () {
        gameObject.SetActive(false);
    }
    public void enstart(){
        gameObject.SetActive(true);
        DOVirtual.DelayedCall(showTime, () => {
            gameObject.SetActive(false);
            controller.GetComponent<Macicon_controller>().transition();
        });
    }
}
