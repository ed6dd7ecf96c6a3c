/*
 * Plays a round intro. Start caches components and hides the object, so it stays hidden until
 * Phasestart is called. Phasestart shows the object and replays the animator from the start. After
 * 1.5 seconds it circles a star particle around gObject for one second. It then shows count sprite
 * i and sets the phase trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Phase : MonoBehaviour {
    public GameObject controller;
    private Macicon_controller Macicon;
    public Sprite[] count_sp = new Sprite[3];
    public GameObject pt_star,gObject;
    private ParticleSystem particle;
    private Animator phase_animator;
    private AnimatorStateInfo stateInfo;
    private float speed;
    public GameObject count_obj;
    private Image countimg;
    private float x,y,z;
    private bool roundflag;

	// Use this for initialization
	void Start () {
        Macicon = controller.GetComponent<Macicon_controller>();
        countimg = count_obj.GetComponent<Image>();
        roundflag = false;
        phase_animator = this.GetComponent<Animator>();
        // Phasestart replays this state from its start each time it is called.
        stateInfo = phase_animator.GetCurrentAnimatorStateInfo(0);
        particle = pt_star.GetComponent<ParticleSystem>();
        speed = 4;
        this.gameObject.SetActive(false);
        particle.Stop();
    }
    public void Phasestart(int i){
        this.gameObject.SetActive(true);
        particle.Stop();
        phase_animator.Play(stateInfo.fullPathHash, 0 , 0);
        // The true argument makes both delays ignore Time.timeScale, so they still run while the
        // game is paused by timeScale.
        DOVirtual.DelayedCall(1.5f, () => { 
            roundflag = true;
            particle.Play();
            DOVirtual.DelayedCall(1f, () => { 
                particle.Stop();
                // i indexes count_sp, which holds three sprites by default, so i is expected to be
                // 0 to 2.
                countimg.sprite = count_sp[i];
                phase_animator.SetTrigger("phase");
                roundflag = false;
            },true);
        }, true);
    }
    // Update is called once per frame
    void Update () {
        if(roundflag){
            speed += 0.1f;
            // 360 degrees per second about the z axis through gObject, so the star circles it
            // about once in the one-second window.
            pt_star.transform.RotateAround(gObject.transform.position,new Vector3(0,0,1),360 * Time.deltaTime);
        }
        // Runs every frame: whenever the legacy Animation component is not playing the clip named
        // Phase 0, the phaseend trigger is set again.
        if(!this.GetComponent<Animation>().IsPlaying("Phase 0")){
            phase_animator.SetTrigger("phaseend");
        }

	}

    public void showAnimationText(){
        Macicon.soudan();
    }
}
