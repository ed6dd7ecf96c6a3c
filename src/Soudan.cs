using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// The consultation: before each phase a line of the show is shown for a while, then the
/// controller seats everyone (soudan_end).
/// </summary>
public class Soudan : MonoBehaviour {
    public GameObject controller;
    public Text serifu;
    public string[] lines;
    public float showTime = 3f;
    private int count;

	void Start () {
        gameObject.SetActive(false);
    }
    public void Phasestart(){
        gameObject.SetActive(true);
        // One line for each phase, in order.
        serifu.text = lines[count % lines.Length];
        count++;
        DOVirtual.DelayedCall(showTime, () => {
            gameObject.SetActive(false);
            controller.GetComponent<Macicon_controller>().soudan_end();
        });
    }
}
