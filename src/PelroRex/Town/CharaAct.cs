/*
 * Moves a town user's one or two character sprites as a unit. init loads them through a coroutine
 * and then sets mready, which gates Update and every public action. state picks Update's work: 1
 * walks toward targetpos and calls the stored callback on arrival, any other value applies the
 * push from roundStep. Other users' characters wander through the simpleai coroutine, which
 * lockmotion stops and unlockmotion restarts, while the player's own character walks faster and is
 * never pushed.
 */
using UnityEngine;
using System;
using System.Collections;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using PelroRex.Lib.Model;
using PelroRex.Lib.View;

namespace PelroRex.Town
{

public class CharaAct : MonoBehaviour {

	[SerializeField]
	private GameObject ch1;
	[SerializeField]
	private GameObject ch2;
	[SerializeField]
	private GameObject col1;
	[SerializeField]
	private GameObject col2;

	private UnityEngine.Events.UnityAction<bool> endpoint;

	private float speed;
	private float playermove;

	private bool mready;

	private float basepx;
	private float basepz;
	private Vector3 targetpos;

	private Transform utr;

	private CharaBehaviour chv1;
    private CharaBehaviour chv2 ;

	private int state;

	/// <summary>
	/// Distance another character stops from this one: 1.2 for a single character, 1.8 for a pair.
	/// </summary>
	private float mtopos;

	private const float chrcpx = 0.65f;
	private const float petcpx = 1.65f;

	/// <summary>
	/// Push set by roundStep, applied once in the next Update when not walking, then cleared.
	/// </summary>
	private Vector3 mdiff;

	private bool playerFlag;

	private void Awake(){
		mready = false;
		playerFlag = false;
		state = 0;
		mtopos = 0;
		chv1 = ch1.GetComponent<CharaBehaviour>();
		chv2 = ch2.GetComponent<CharaBehaviour>();
	}

	public bool isCameraVisible(){
		return chv1.isCameraVisible();
	}
	public Vector3 charaPosition(){
		return chv1.gameObject.transform.position;
	}

	void Start(){
		utr = this.gameObject.transform;
		basepx = this.utr.position.x;
		basepz = this.utr.position.z;
		Vector3 pos = this.gameObject.transform.position;
		pos.x += 0.001f;
		this.gameObject.transform.position = pos;
	}
	
	public void init(User user){
		StartCoroutine(minit(user));
	}

	public bool GetReady(){
		return chv1.ready;
	}

	private IEnumerator minit(User muser){
	
		// The first character must finish loading before the second is loaded.
		yield return chv1.init(muser.chara1);
		playerFlag = (muser.ukind == UserKind.MYSELF);
		
		Vector3 pos1 = ch1.transform.localPosition;
		Vector3 pos3 = col1.transform.localPosition;
		// With a pair, the first character and its collider move 0.65 left of the center.
		if(muser.chara2 != null){
			yield return chv2.init(muser.chara2);
			pos1.x = -chrcpx;
			pos3.x = -chrcpx;
			mtopos = 1.8f;
		}else{
			ch2.SetActive(false);
			col2.SetActive(false);
			pos1.x = 0;
			pos3.x = 0;
			mtopos = 1.2f;
		}

		this.ch1.transform.localPosition = pos1;
		this.col1.transform.localPosition = pos3;
		
		// Others stroll at 1 unit per second; the player's own character moves at 8.
		if(muser.ukind != UserKind.MYSELF){
			this.speed = 1f;
			StartCoroutine("simpleai");
		}else{
			this.speed = 8f;
			chv1.gotoAndPlay("idle",true);
		}

		// Set last so nothing acts on half-loaded characters.
		mready = true;
	}

    private void Update(){


		if(!mready)return;

		Vector3 ss1;
		Vector3 ss2;
    	switch(state){
			case 1:
				ss1 = chv1.gameObject.transform.localScale;
				ss2 = chv2.gameObject.transform.localScale;
				//あたり判定等は足元の２D座標で処理
    			this.utr.position = Vector3.MoveTowards(utr.position,targetpos,speed*Time.deltaTime);
				// Exact equality is reached because MoveTowards returns the target once it is
				// within one step.
				if(utr.position == targetpos){
					state = 0;
					if(chv1.nowlabel!="idle")chv1.gotoAndPlay("idle",true);
					if(ch2.activeSelf && chv2.nowlabel!="idle")chv2.gotoAndPlay("idle",true);
					// The callback fires once, since state returns to 0 and this branch is left.
					if(this.endpoint!=null)this.endpoint(true);
				}else{
					if(chv1.nowlabel!="walk")chv1.gotoAndPlay("walk",true);
					if(ch2.activeSelf && chv2.nowlabel!="walk")chv2.gotoAndPlay("walk",true);

					// Flips scale x so the sprite faces the way it walks: moving right turns a
					// positive scale negative, moving left turns a negative one positive.
					if((targetpos.x > utr.position.x && ss1.x>0) || (targetpos.x<utr.position.x && ss1.x<0))ss1.x *=-1;
					if((targetpos.x > utr.position.x && ss2.x>0) || (targetpos.x<utr.position.x && ss2.x<0))ss2.x *=-1;
				}
				chv1.gameObject.transform.localScale = ss1;
				chv2.gameObject.transform.localScale = ss2;
				break;
    		default:
				utr.position += mdiff;
				mdiff = Vector3.zero;
				break;
    	}
    }

    public void roundStep(Vector3 diff,float dist){

		if(!mready)return;

		Vector3 cross = Vector3.Cross(utr.forward,diff);
	    float angle = Vector3.Angle(utr.forward,diff) * (cross.y < 0 ? -1 : 1);
		// The push is rotated 180 degrees plus a tenth of the signed angle, and scaled by 2 -
		// dist, so deeper overlaps push harder: dist 0.5 gives 1.5 times, dist 2 gives none.
		mdiff = Quaternion.Euler(0, 180 + (angle / 10), 0) * diff * Time.deltaTime * (2.0f-dist) ;
		mdiff.y = 0;
		if(playerFlag)mdiff = Vector3.zero; //自分のキャラにはバウンドをさせない

	}

    public float getArrow(){
		return chv1.gameObject.transform.localScale.x;
	}

	/// <summary>
	/// Every 3 to 8 whole seconds, an idle character has a 40% chance (draws 0 to 3 of 0 to 9) to
	/// walk to base x plus -5 to 4, clamped to [-50, 50], and base z plus -1 or 0, clamped to [-4,
	/// 0]. Example: base x 48 plus 4 is clamped to 50.
	/// </summary>
	private IEnumerator simpleai(){

		while(true){
			if(this.state == 0){
				int at = UnityEngine.Random.Range(0,10);
				if(at <=3){
					this.state = 1;
					float px = this.basepx + UnityEngine.Random.Range(-5,5);
					if(px< -50)px = -50;
					if(px>  50)px =  50;
					float pz = this.basepz + UnityEngine.Random.Range(-1,1);
					if(pz< -4)pz = -4;
					if(pz>   0)pz = 0;
					this.targetpos = new Vector3(px,this.utr.position.y,pz);
				}else{
					if(chv1.nowlabel!="idle")chv1.gotoAndPlay("idle",true);
					if(this.ch2.activeSelf && chv2.nowlabel!="idle")chv2.gotoAndPlay("idle",true);
				}
			}
			float wt = UnityEngine.Random.Range(3,9);
			yield return new WaitForSeconds(wt);
		}
		
	}

    public void lockmotion(string label){
		if(!mready)return;

		// State 2 stops walking without firing the callback, and stops the wander from starting
		// new walks.
		state = 2;
		if(chv1.nowlabel!=label)chv1.gotoAndPlay(label,true);
		if(ch2.activeSelf && chv2.nowlabel!=label)chv2.gotoAndPlay(label,true);
		if(!playerFlag)StopCoroutine("simpleai");
	}

	public void unlockmotion(){
		if(!mready)return;

		state = 0;
		if(chv1.nowlabel!="idle")chv1.gotoAndPlay("idle",true);
		if(ch2.activeSelf && chv2.nowlabel!="idle")chv2.gotoAndPlay("idle",true);
		if(!playerFlag)StartCoroutine("simpleai");
	}

	public float getToPos(){
		return mtopos;
	}

    public void move(Vector3 mousepos,UnityEngine.Events.UnityAction<bool> callback = null){
		if(!mready)return;

		state = 1;
		// Keeps the current height, and replaces any earlier callback.
		this.targetpos = new Vector3(mousepos.x,this.gameObject.transform.position.y,mousepos.z);
		this.endpoint = callback;
	}

	void OnDestroy(){
		mready = false;
		StopAllCoroutines();
	}

}

}
