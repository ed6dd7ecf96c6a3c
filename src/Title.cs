/*
 * Runs a countdown once maciconwait sets startflag, while roop is true. Each step fills UIobj over
 * about one second and then shows the next lower count sprite. At count 1 it shows sprite[0], sets
 * the title trigger and titleLight, and calls gamestart one second later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class Title : MonoBehaviour {
    public Image UIobj;
    public float countTime = 1.0f;
    public bool roop;
    public Image countimg;
    public Sprite[] sprite = new Sprite[11];
    private int count = 10;
    public GameObject controller;
    private Macicon_controller Macicon;
    /// <summary>
    /// Static, so other code can read whether the countdown has ended without a reference to this
    /// object.
    /// </summary>
    public static bool titleLight = false;
    private Animator title_animator;
    private float stepTime;
    private bool startflag;

	// Use this for initialization
	void Start () {
        Macicon = controller.GetComponent<Macicon_controller>();
        title_animator = this.GetComponent<Animator>();
        this.gameObject.SetActive(true);
    }

    public void maciconwait(){
        this.gameObject.SetActive(true);
        startflag = true;

        Debug.Log("matikonn"+startflag);
    }
    // Update is called once per frame
    void Update () {
        if(startflag && roop){

            // stepTime passes 1 after about one second. The fill grows by deltaTime/countTime, so
            // with countTime 1 it is about full when the step ends.
            if (stepTime <= 1)
            {
                stepTime += Time.deltaTime;
                UIobj.fillAmount += 1 / countTime * Time.deltaTime;
            } else
            if (count == 1)
            {
                // roop is cleared here, so this branch runs only once, even though startflag stays
                // true until the delayed call.
                countimg.sprite = sprite[0];
                title_animator.SetTrigger("title");
                roop = false;
                titleLight = true;
                DOVirtual.DelayedCall(1, () =>
                {
                    Macicon.gamestart();
                    startflag = false;
                }, true);
            }
            else
            {
                // count starts at 10, so the steps show sprite[9] down to sprite[1]. That makes
                // nine steps of about a second before the final branch.
                stepTime = 0;
                count--;
                UIobj.fillAmount = 0;
                countimg.sprite = sprite[count];
            }

        }
	}
}
