/*
 * While enabled, plays "idle", then after one second re-picks every three seconds between "jump"
 * and "walk"; disabling stops the loop.
 */
using UnityEngine;
using PelroRex.Lib.Utils;

namespace PelroRex.Lib.View
{
	public class LoadingBehaviour : MonoBehaviour 
	{
		[SerializeField] private ApplitchBehaviour applitch;

		private void OnEnable()
		{
			applitch.gotoAndPlay("idle");
			StartCoroutine(randomemote());
		}

		private void OnDisable()
		{
			StopAllCoroutines();
		}

		System.Collections.IEnumerator randomemote()
		{
			yield return new WaitForSeconds(1);
			while(true)
			{
				int kind = Random.Range(0,5);
				// Random.Range with ints excludes 5, so kind is 0..4 and two of the five values
				// choose jump.
				if(kind == 2 || kind == 3)
				{
					// The animation is only restarted when a different label is playing.
					if(applitch.nowLabel != "jump")
					{
						applitch.gotoAndPlay("jump");
					}
				}
				else
				{
					if(applitch.nowLabel != "walk")
					{
						applitch.gotoAndPlay("walk");
					}
				}
				yield return new WaitForSeconds(3);
			}
		}
	}
}
