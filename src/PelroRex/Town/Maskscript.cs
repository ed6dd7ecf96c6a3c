/*
 * Holds a tamatikon reference and offers Maskmove, which tweens this object's RectTransform from
 * its current scale to one over two seconds; the completion callback does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using PelroRex.Lib;
using PelroRex.Lib.View;
using PelroRex.Lib.Model;

namespace PelroRex.Town
{
public class Maskscript : MonoBehaviour {

	[SerializeField]
	public GameObject tamatikon;
	public Maskscript(){

	}


		// Use this for initialization
		private void Start () {
		}
		
		// Update is called once per frame
		private void Update(){
		}

		public void Maskmove()
		{
			transform
			   .GetComponent<RectTransform>()
			    .DOScale(new Vector3(1f,1f,1f),2f)
			    .OnComplete(() => {});
		}


}



}
