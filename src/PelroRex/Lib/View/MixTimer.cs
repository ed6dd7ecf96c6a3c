using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PelroRex.Lib.Events;

namespace PelroRex.Lib.View
{
	public class MixTimer : MonoBehaviour
		
	{
		public GameObject  minCount;//one digit- large letter
		public Sprite[] minList;
		private float startTime;
		private int startCount;
		private int second;

		private void Awake()
		{
			startTime = 0;
			second = 0;

		}
		// Use this for initialization
		void Start () 
		{
		}

		public int GetCount(){
			return startCount-second;
		}
		public void stopCount()
		{
			ManagerObject.PutLog("mixtimer:count stop",true);
			second = 0;
			startCount = 0;
			startTime = 0;
			StopAllCoroutines ();
		}
		/// <summary>
		/// min is a count of seconds, as updatesprite divides it by 60. Elapsed time comes from
		/// realtimeSinceStartup, so late frames do not slow the count.
		/// </summary>
		public void CountStart(int min)
		{
			ManagerObject.PutLog("mixtimer:count start:" + min,true);
			second = 0;
			startCount = min;
			startTime = Time.realtimeSinceStartup;
			updatesprite();
			StartCoroutine(countupdate());
		}
		private System.Collections.IEnumerator countupdate()
		{
			while(true)
			{
				yield return new WaitForSeconds(1);
				if(startCount < second){yield break;}
				if(startTime != 0){second = (int)(Time.realtimeSinceStartup - startTime);}
				updatesprite();
			}
		}
		private void updatesprite()
		{
			// Rounds up so a partial minute still shows: 125 seconds left picks minList[3], and
			// zero or less left picks minList[0].
			float restMinutes = Mathf.Ceil((startCount-second)/60f);
			minCount.GetComponent<Image>().sprite = minList[Mathf.Max(0, (int)restMinutes)];
		}
	}
}
