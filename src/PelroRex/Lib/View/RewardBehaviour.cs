/*
 * Shows one reward: kind 0 opens the gotchi panel with reward.gpt, any other kind opens the item
 * panel with reward.item; both panels and the host Image start hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.View
{
	public class RewardBehaviour : MonoBehaviour 
	{
		[SerializeField] private Sprite gotchiIcon;
		[SerializeField] private GameObject itemView;
		[SerializeField] private GameObject gotchiView;

		private void Awake()
		{
			Image img = gameObject.GetComponent<Image>();
			img.enabled = false;
			itemView.gameObject.SetActive(false);
			gotchiView.gameObject.SetActive(false);
		}
		public void init(RewardData reward)
		{
			// Each branch shows one panel and hides the other, so after repeated calls only the
			// latest kind's panel is active.
			if(reward.kind == 0)//gotchi
			{
				itemView.gameObject.SetActive(false);
				gotchiView.gameObject.SetActive(true);
				gotchiView.GetComponent<GotchiBehaviour>().init(reward.gpt);
			}
			else//item
			{
				itemView.gameObject.SetActive(true);
				gotchiView.gameObject.SetActive(false);
				itemView.GetComponent<ItemBehaviour>().init(reward.item);
			}
		}
	}
}
