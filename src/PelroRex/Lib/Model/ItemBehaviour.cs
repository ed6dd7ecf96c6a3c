/*
 * Shows an item's title and fills its image with a sprite fetched asynchronously through the
 * shared connection; both fields are cleared when the object wakes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;

namespace PelroRex.Lib.Model
{
	public class ItemBehaviour : MonoBehaviour 
	{
		[SerializeField] protected Image itemImage;
		[SerializeField] protected Text itemName;
		private void Awake()
		{
			Image img = gameObject.GetComponent<Image>();
			img.enabled = false;
			itemImage.sprite = null;
			itemName.text = string.Empty;	
		}
		public void init(ItemData item)
		{
			itemName.fontSize = 24;
			itemName.text = item.title;
			StartCoroutine(loadimg("item/kari","gohan_kari"));
		}
		/// <summary>
		/// The listener captures the reply cast to Sprite, and the image is assigned only after the
		/// send has been yielded, so a reply that is not a Sprite leaves the image null.
		/// </summary>
		System.Collections.IEnumerator loadimg(string abKey,string assetKey)
		{
			Sprite spr = null;
			GameCall call = new GameCall("GetSprite",abKey,assetKey);
			call.AddListener((success,data)=>
			{
				spr = data as Sprite;
			});
			yield return ManagerObject.instance.connect.send(call);
			itemImage.sprite = spr;
		}

		private string ConvertToFullWidth(string basetext)
		{
			string fullText = null;
			for (int i = 0; i < basetext.Length; i++)
			{
				fullText += (char)(basetext[i] + 65248);  // 65248(10進数) = FEE0(16進数)
			}

			return fullText;
		}
	}


}
