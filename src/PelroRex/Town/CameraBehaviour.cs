/*
 * Pans the town camera sideways from drags and turns short taps into raycasts that send the
 * player's character walking to a street point, the party gate or another character. Each frame
 * Update either eases toward the player's x or coasts on a drag speed that decays, then clamps to
 * x in [-45, 45]. The walk callbacks mvend, enterHouse and viewProfile run when the player's
 * CharaAct reaches its target. lockFlag stops input while a profile is open or the gate animation
 * plays, and closeProfile clears it when the profile scene is removed.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using PelroRex.Lib.Model;
using PelroRex.Lib;
using PelroRex.Lib.Events;

namespace PelroRex.Town
{
public class CameraBehaviour : MonoBehaviour {

	public TownEventHandler handler;
	private ManagerObject	manager;

	public GameObject Cover;
	public GameObject Mask;
	public GameObject arrowL;
	public GameObject arrowR;
	/// <summary>
	/// Static, so the press state is shared by every instance; Start resets both.
	/// </summary>
	public static bool buttonpush = false;
	public static bool tapcheck = false;
	private Vector3 startpos;
	private Vector3 mvpos;

	private float xMin = -45f;
	private float xMax = 45f;

	private Vector3 pos;
	private Vector3 targetpos;

	public bool RayFlag;
	private float speed;

	private CharaAct mchact;
	private CharaAct mpchact;

	[SerializeField]
	private GameObject partyGate;

	public bool lockFlag;
	public bool followChara;
	

	/// <summary>
	/// Seconds the current press has lasted, added at the end of Update only while buttonpush is
	/// set; it divides the drag distance for speed and limits a tap to 0.75 s.
	/// </summary>
	private float ctime;

	public Camera cam;
	public TownUser tplayer;

	private void Awake () {
		Debug.Log("CameraBehaviour:Awake");
		mchact = null;
		mpchact = tplayer.charaAct;
		manager = ManagerObject.instance;
	}

	void Start () {
		Debug.Log("CameraBehaviour:Start");
		lockFlag = false;
		followChara = true;

		buttonpush = false;
		tapcheck = false;
		RayFlag = true;
		pos = cam.transform.position;
		targetpos = new Vector3(0,1.46f,0);
	}
	
	// Update is called once per frame
	private void Update () {

		if(!lockFlag){

		//ドラッグ処理
			if(Input.touchCount >= 2){//TOWNでは複数タッチはキャンセルさせる
				buttonpush = false;
				tapcheck = false;
				ctime = 0.0f;
			}else if(Input.GetMouseButtonDown(0)){
				buttonpush = true;
				tapcheck = true;
				speed = 0.0f;
				startpos = Input.mousePosition;
				ctime = 0.0f;
			}else if(Input.GetMouseButton(0) && buttonpush){
				mvpos = Input.mousePosition;
				float work = startpos.x - mvpos.x;
				// Moves of 20 pixels or less still count as a tap; past that, tapcheck is cleared
				// so release fires no ray, and following stops so the camera coasts.
				if(Mathf.Abs(work)>20){
					if(startpos.x > mvpos.x){
						// Example: a 100 pixel drag to the left over 0.5 s gives 100 / 0.5 * 4e-4
						// = 0.08, squared 0.0064 units per frame; a left drag gives positive speed
						// and moves the camera right.
						speed = Mathf.Pow((startpos.x - mvpos.x)/ctime*4e-4f,2);
					}else if(startpos.x < mvpos.x){
						speed = -Mathf.Pow((startpos.x - mvpos.x)/ctime*4e-4f,2);
					}
					// Caps the coast speed at one unit per frame either way.
					if(speed < -1f)speed = -1.0f;
					else if(speed > 1f)speed = 1.0f;
					tapcheck = false;
					followChara = false;
				}
			}
		

		//クリック処理
		if(tapcheck && Input.GetMouseButtonUp(0)) {
			buttonpush = false;
			tapcheck = false;
			if(RayFlag && ctime <0.75f){
				Ray();
			}
			ctime =0;
		}
		}

		if(followChara){
			Vector3 work = cam.transform.position;
			work.x = mpchact.gameObject.transform.position.x;
			// Eases by 2.5 * deltaTime of the gap, about 4% per frame at 60 fps.
			pos = Vector3.Lerp(cam.transform.position,work,2.5f*Time.deltaTime);
		}else{
			// Speed shrinks by 1.05 each frame, roughly halving in 14 frames.
			speed = speed/1.05f;
			pos.x += speed;
		}
		if(pos.x<xMin)pos.x = xMin;
		if(pos.x>xMax)pos.x = xMax;
		cam.transform.position = pos;
		pos = cam.transform.position;

		targetpos.x = cam.transform.position.x;

		// When the player's character is off screen, the arrow points toward it: camera right of
		// it shows the left arrow.
		if(!tplayer.charaAct.isCameraVisible()){
			if(cam.transform.position.x > mpchact.gameObject.transform.position.x){
				arrowR.SetActive(false);
				arrowL.SetActive(true);
			}else{
				arrowR.SetActive(true);
				arrowL.SetActive(false);
			}
		}else{
			arrowR.SetActive(false);
			arrowL.SetActive(false);		
		}
		if(buttonpush)ctime += Time.deltaTime;
	}

	/// <summary>
	/// Walk callback for street taps; ret is ignored. Follow resumes only if the camera is not
	/// still coasting right and is within 8 units of the character in x and y.
	/// </summary>
	public void mvend(bool ret){
		if(speed>0.0f)return;
		
		Vector2 from = cam.transform.position;
        Vector2 to = mpchact.gameObject.transform.position;
        float distance = Vector2.Distance(from,to);
		if(distance<=8.0f){
			followChara = true;
		}
	}

	/// <summary>
	/// Runs on arrival beside the character picked in Ray. closeProfile is subscribed before the
	/// request so the scene's removal is caught.
	/// </summary>
	public void viewProfile(bool ret){
		if(mchact.GetReady()){
			lockFlag = true;
			followChara = true;
			mchact.lockmotion("glad1");
			mpchact.lockmotion("glad1");
			
			GameEventHandler.OnRemoveSceneEvent += closeProfile;
			TownUser tuser = (mchact.gameObject.transform.parent).gameObject.GetComponent<TownUser>();
			GameCall call = new GameCall("ViewTownProfile",new System.Object[]{tuser.user,1});
			ManagerObject.instance.connect.send(call);
		}
	}

	/// <summary>
	/// Entry needs chara1 at grow 4 and an open party, else a dialog shows. The mask shrinks from
	/// 5.5 to 1 over 1.75 s, waits 1.2 s, shrinks to zero over 1 s, then ExitTown is sent; input
	/// stays locked throughout.
	/// </summary>
	public void enterHouse(bool ret){
		if(tplayer.user.chara1.grow != 4){
			handler.OnCallDialog("dontinparty");
			return;
		}
		if(TownMain.openPartyFlag == false){
			handler.OnCallDialog("dontopenparty");
			return;
		}

		Cover.SetActive(true);
		lockFlag = true;
		followChara = true;
		mpchact.lockmotion("glad1");
		Mask.transform.localScale = new Vector3(5.5f,5.5f,5.5f);
		Mask.transform
		 .DOScale(new Vector3(1f,1f,1f),1.75f)
		 .OnComplete(()=>{
		 	Mask.transform
			.DOScale(Vector3.zero,1f)
		 	.SetDelay(1.2f)
			.SetEase(Ease.InExpo)
			.OnComplete(() => {
       		   GameCall call = new GameCall("ExitTown",new System.Object[]{"MachiCon"});
			   manager.connect.send(call);});
		 });

	}

    /// <summary>
    /// Reacts only to the profile scene and unsubscribes, so later profile views do not stack
    /// handlers.
    /// </summary>
    public void closeProfile(string label){
		if (label == "Profile_town"){
	        GameEventHandler.OnRemoveSceneEvent -= closeProfile;
			lockFlag = false;
			mchact.unlockmotion();
			mpchact.unlockmotion();
			mchact = null;
			manager.view.delete("Profile_town");
		}
    }

    private void Ray(){
		Ray  ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		Vector3 mousepos = Input.mousePosition;
			
		RaycastHit hit = new RaycastHit();
		// Only layer 8 colliders within 20 units count.
		LayerMask mask = 1 << 8;
		float distance = 20.0f;

		// Taps landing on the UI canvas are dropped before the world raycast.
		if(IsUGUIHit(Input.mousePosition)){
			return;
		}

		bool ret = Physics.Raycast(ray, out hit, distance, mask);
		if (ret)
		{
			// Any world hit releases the previously picked character.
			if(mchact != null){
				mchact.unlockmotion();
				mchact = null;
			}
			if(hit.transform.tag == "Street"){
				mpchact.move(hit.point,mvend);
			}else if(hit.transform.tag == "House"){
				Vector3 gp = partyGate.transform.position;
				gp.y = mpchact.gameObject.transform.position.y;
				mpchact.move(gp,enterHouse);
			}else if(hit.transform.tag == "Chara"){
				if((hit.transform.parent).gameObject.name != "PlayerCharas"){//自分以外のキャラはタップOK
					mchact = (hit.transform.parent).gameObject.GetComponent<CharaAct>();
					if(!mchact.GetReady())return;
					mchact.lockmotion("shy1");
					// The player stops mchact's getToPos distance away (1.2 or 1.8) on the near
					// side, or on the far side when a pet is present and the target's scale x sign
					// matches the test. Example: target at x = 10, player at 4, offset 1.8 gives
					// 8.2, or 11.8.
					float offset = mchact.getToPos();
					Vector3 pos = hit.transform.parent.position;
					if(pos.x > mpchact.gameObject.transform.position.x){
						if(mchact.getArrow()<0 && tplayer.user.pet != null)pos.x += offset;
						else pos.x -= offset;
					}else{
						if(mchact.getArrow()>0 && tplayer.user.pet != null)pos.x -= offset;
						else pos.x += offset;
					}
					mpchact.move(pos,viewProfile);
				}else{//プレイヤーならお知らせ帳に移動
					Debug.Log("tapplayer");
					handler.OnCallDialog("stamp");
				}
			}
		}
    }

	/// <summary>
	/// Same walk as tapping the house, ending in enterHouse.
	/// </summary>
	public void autoEnterParty(){
		Vector3 gp = partyGate.transform.position;
		gp.y = mpchact.gameObject.transform.position.y;
		mpchact.move(gp,enterHouse);
	}


	/// <summary>
	/// True if any EventSystem hit came from a module named Canvas; every result is checked.
	/// </summary>
	protected bool IsUGUIHit(Vector3 _scrPos)
    {
		PointerEventData pointer = new PointerEventData(EventSystem.current);
		// マウスのポジションを代入
		pointer.position = _scrPos;
		// 一応初期化
		var result = new System.Collections.Generic.List<RaycastResult>();
		// 全判定用Rayを飛ばす
		EventSystem.current.RaycastAll(pointer, result);
		bool hitFlag = false;
		foreach (var item in result)
		{
			// ヒットしたオブジェクトの名前が「Canvas」なら
			if (item.module.name == "Canvas"){
				hitFlag = true;
			}
		}
		return hitFlag;

    }
}

}
