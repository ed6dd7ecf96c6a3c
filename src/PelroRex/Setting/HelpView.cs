/*
 * Shows one of four help pages in the inherited web viewer. Enabling hides every title and the web
 * view, init shows the matching title and loads its page, and messages from the page open as
 * external URLs.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;
using PelroRex.Lib.Model;
using PelroRex.Lib.Utils;
using PelroRex.Lib.View;

namespace PelroRex.Setting
{
	public class HelpView : AbstractWebViewer
	{
		[SerializeField]
		private GameObject[] titles;

		public HelpView() : base()
		{
		}

		void OnEnable()
		{
			foreach (GameObject t in titles) {
				t.SetActive (false);
			}
			if (webviewobject != null) {
				webviewobject.SetVisibility (false);
			}
		}

		public void init(int hid)
		{
			// hid must be 1 to 4, because it is used as a 1-based index into titles. For example,
			// hid 3 shows titles[2] and loads contactus.html.
			titles [hid - 1].SetActive (true);
			string str = string.Empty;
			switch (hid) {
			case 1:
				str = "help.html";
				break;
			case 2:
				str = "links.html";
				break;
			case 3:
				str = "contactus.html";
				break;
			case 4:
				str = "terms.html";
				break;
			}

			view (str);
		}

		protected override void getmessage(string message)
		{
			Application.OpenURL(message);
		}

		void OnDisable()
		{
			hide ();
		}
	}
}
