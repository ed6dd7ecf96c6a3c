/*
 * Queues town arrival and departure messages and shows them one at a time in a speech bubble.
 * AddAction builds each message from the user's nickname and character names. couttime, started in
 * Start, shows each unseen entry for three seconds, checks again every half second, and keeps only
 * the newest 30 entries.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using PelroRex.Lib.Model;
using UnityEngine.UI;
using PelroRex.Lib;

namespace PelroRex.Town
{
public class Notification : MonoBehaviour {

	public GameObject content;
	public Text Fukidashi;


	/// <summary>
	/// Position of the next entry to show; entries before it have been shown.
	/// </summary>
	private int index;
	private const int LIST_MAX = 30;
	private List<NotificationData> list;

	public Notification(){}


		// Use this for initialization
		private void Awake () {
			content.SetActive(false);
			Fukidashi.text = string.Empty;
			this.index = 0;
			this.list = new List<NotificationData>();
		}

		private void Start () {
			StartCoroutine(couttime());
		}

		public List<NotificationData> GetList(){
			return this.list;
		}

		private IEnumerator couttime(){
			while(true){
				if(list.Count > index){
					content.SetActive(true);

					Fukidashi.text = list[index].message;
					index++;

					yield return new WaitForSeconds(3f);
			
					content.SetActive(false);
					Fukidashi.text = string.Empty;
				}

				// Trimming moves index back by the number removed, so pending messages stay
				// pending. Example: 33 entries with index 31 becomes 30 entries with index 28.
				// Removed messages not yet shown are dropped: index stops at 0.
				if(list.Count > LIST_MAX){
					index = Mathf.Max(0, index - (list.Count - LIST_MAX));
					list.RemoveRange(0 , list.Count - LIST_MAX);
				}

				yield return new WaitForSeconds(0.5f);
			}
		}

	public void AddAction(int action_id , int cast_id , User user){
		NotificationData buff;
		buff = new NotificationData();
		buff.actionId = action_id;
		buff.castId = cast_id;
		buff.user = user;
		// Example: nickname A with characters X and Y and action 2 gives "A の\nX と Y が\nこのみーつパーク
		// から でたよ！"; actions other than 1, 2, 5 and 6 get no ending.
		buff.message = user.nickname + " の\n" + user.chara1.cname;
		if(user.chara2 != null)buff.message += " と " + user.chara2.cname;

		if(action_id == 1) {
			buff.message += " が\nこのみーつパーク に きたよ！";
		}else if(action_id == 2) {
			buff.message += " が\nこのみーつパーク から でたよ！";
		}else if(action_id == 5) {
			buff.message += " が\nみーつパーク に きたよ！";
		}else if(action_id == 6) {
			buff.message += " が\nみーつパーク から でたよ！";
		}
		// GetList returns this same list, so callers see every queued entry.
		list.Add(buff);
	}


}

}
