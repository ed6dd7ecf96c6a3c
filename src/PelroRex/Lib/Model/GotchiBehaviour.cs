/*
 * Displays a count of up to five decimal digits with digit sprites, hiding the host Image when the
 * object wakes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelroRex.Lib.Events;
using PelroRex.Lib.Utils;

namespace PelroRex.Lib.Model
{
	public class GotchiBehaviour : MonoBehaviour 
	{
		[SerializeField] protected List<Image> numImages;
		[SerializeField] protected List<Sprite> numSprites;
		private void Awake()
		{
			Image img = gameObject.GetComponent<Image>();
			img.enabled = false;	
		}
		public void init(int gotchi)
		{
			if(gotchi >99999)
			{
				gotchi = 99999;
			}
			for(int i = 0;i<5;i++)
			{
				// Digit 0 always shows, so zero renders as a single 0; e.g. 305 sets images 0..2
				// to 5, 0, 3 and hides images 3 and 4.
				if(i == 0 || gotchi > 0)
				{
					int num = gotchi%10;
					numImages[i].sprite = numSprites[num];
					numImages[i].enabled = true;
					gotchi /= 10;
				}
				else
				{
					numImages[i].enabled = false;
				}
			}
		}
	}
}
