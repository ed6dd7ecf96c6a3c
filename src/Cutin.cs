using UnityEngine;
using DG.Tweening;

/// <summary>
/// The cut-in ("ちょっとまった!") shown when a rival steps in; when it is over the controller
/// walks the rival to the line (cutinend).
/// </summary>
public class Cutin : MonoBehaviour {
    public GameObject controller;
    public float showTime = 1.5f;

	void Start () {
        gameObject.SetActive(false);
    }
    public void cutin(){
        gameObject.SetActive(true);
        DOVirtual.DelayedCall(showTime, () => {
            gameObject.SetActive(false);
            controller.GetComponent<Macicon_controller>().cutinend();
        });
    }
}
