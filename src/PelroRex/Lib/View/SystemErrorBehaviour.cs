/*
 * Shows an error screen: codes m1 and m2 each pick their own logo with no text, and any other code
 * shows logos[0] with the code and optional message.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Lib.View
{
	public class SystemErrorBehaviour : MonoBehaviour
	{
		[SerializeField] private GameObject[] logos;
		[SerializeField] private Text message;
		public void init(string code,string message)
		{
			// All logos are hidden first so only one stays visible; logos needs at least three
			// entries.
			foreach(GameObject logo in logos)
			{
				logo.SetActive (false);
			}
			this.message.text = string.Empty;
			switch(code)
			{
				case "m1":
				logos [1].SetActive (true);
				break;
				case "m2":
				logos [2].SetActive (true);
				break;
				default:
				logos [0].SetActive (true);
				this.message.text = "error code : " + code;
				if(message != null)this.message.text += "\n" + message;
				break;
			}
		}
		public void clickReboot()
		{
			ManagerObject.instance.view.reboot();
		}
	}
}
