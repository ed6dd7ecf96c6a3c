/*
 * Shows a randomly built guest character at a gate. Each swap closes both doors and disables the
 * three buttons, builds a new TamaChara and hands it to charaBehaviour, then after one second
 * opens the doors and enables btn1 and btn3, and btn2 half a second later. Start runs the first
 * swap and changeChara restarts it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PelroRex.Lib.View;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;
using UnityEngine.UI;



namespace PelroRex.Town {

public class GateView : MonoBehaviour {

	[SerializeField]
	private GameObject openc1;
	[SerializeField]
	private GameObject openc2;
	[SerializeField]
	private GameObject closec1;
	[SerializeField]
	private GameObject closec2;
	[SerializeField]
	private UnityEngine.UI.Button btn1;
	[SerializeField]
	private UnityEngine.UI.Button btn2;
	[SerializeField]
	private UnityEngine.UI.Button btn3;

	[SerializeField]
	private CharaBehaviour    charaBehaviour ;

	private TamaChara mchara;

	private void Awake(){
		btn1.interactable = false;
		btn2.interactable = false;
		btn3.interactable = false;
		openc1.SetActive(false);
		openc2.SetActive(false);
		closec1.SetActive(false);
		closec2.SetActive(false);
	}

	// Use this for initialization
	private IEnumerator Start () {

		

		yield return mchangechara();

	}

	/// <summary>
	/// Part ids are drawn from 16 to 43 and palettes from 0 to 11, the upper bounds being
	/// exclusive; buff is redrawn until it differs from id1.
	/// </summary>
	private void characreate(){
		int id1 = UnityEngine.Random.Range(16,44);
		int id2 = UnityEngine.Random.Range(16,44);
		int pc = UnityEngine.Random.Range(16,44);
		int ppc = UnityEngine.Random.Range(0,12);
		int hc = 0;
		int php = UnityEngine.Random.Range(0,12);
		int sex = UnityEngine.Random.Range(0,2);
		int buff;
		do{
			buff = UnityEngine.Random.Range(16,44);	
		}while(buff == id1);

		mchara = new TamaChara(id1);

		CharaJson cjson;
		cjson = new CharaJson();
		cjson.id = id1;
		cjson.version = 30;
		int colorid = CharaManagement.getHeadColorId(cjson.version,cjson.id);
		// Example: ppc 3 and php 7 with colorid 1 give palettes [3, 7, 7], otherwise [3, 3, 7].
		if(colorid == 1){
			hc = php;
		}else{
			hc = ppc;
		}
		cjson.name = "ゲストたまごっち";
		cjson.grow = 4;
		cjson.sex = sex;
		List<int>	buffl = new List<int>();
		// Parts keep the order id1, id2, buff, pc.
		buffl.Add(id1);
		buffl.Add(id2);
		buffl.Add(buff);
		buffl.Add(pc);

		cjson.parts = buffl;
		buffl = new List<int>();
		buffl.Add(ppc);
		buffl.Add(hc);
		buffl.Add(php);
		cjson.palettes = buffl;
		mchara.init(cjson);

	}

	public TamaChara getChara(){
		return mchara;
	}

	public void changeChara(){
		// The swap still under way would open the buttons over the new, closed guest.
		StopAllCoroutines();
		StartCoroutine(mchangechara());
	}

	private IEnumerator mchangechara () {
		btn1.interactable = false;
		btn2.interactable = false;
		btn3.interactable = false;
		openc1.SetActive(false);
		openc2.SetActive(false);
		closec1.SetActive(true);
		closec2.SetActive(true);

		characreate();
		// characreate must run first so mchara holds the new guest.
		charaBehaviour.init(mchara);

		yield return new WaitForSeconds(1);
		openc1.SetActive(true);
		openc2.SetActive(true);
		closec1.SetActive(false);
		closec2.SetActive(false);
		btn1.interactable = true;
		btn3.interactable = true;
		yield return new WaitForSeconds(0.5f);
		btn2.interactable = true;
	}		
	
	// Update is called once per frame
	private void Update(){
	}
}

}
