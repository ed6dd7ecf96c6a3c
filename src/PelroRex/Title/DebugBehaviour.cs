using UnityEngine;
using PelroRex.Lib.Utils;

namespace PelroRex.Title
{
	/// <summary>
	/// Debug window with tabbed panels. Awake hides every panel and Start shows the first. PutLog
	/// always writes to panel 0 through DebugPanel1, whatever tab is selected. clickTab shows one
	/// panel, runs its init and records it as the tab whose log OnCopy sends to the clipboard.
	/// </summary>
	public class DebugBehaviour : MonoBehaviour, IDebugger
	{
		public GameObject window;
		public GameObject[] panels;
		/// <summary>
		/// Starts at 0, so before any clickTab OnCopy copies the first panel's log.
		/// </summary>
		private int mindex;

		public DebugBehaviour() : base()
		{
		}
		public void init()
		{
			window.SetActive(false);
		}

		// Use this for initialization
		void Awake()
		{
			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].SetActive(false);
			}
		}

		// Use this for initialization
		void Start()
		{
			panels[0].SetActive(true);
		}

		public void PutLog(string message, bool eflag = true)
		{
			panels[0].GetComponent<DebugPanel1>().addlog(message, eflag);
		}

		public void OnCopy()
		{
			Zenlalio.UniClipboard.SetText(panels[mindex].GetComponent<DebugPanel>().getLog());
		}

		public void clickDebug()
		{
			if (window.activeSelf)
			{
				window.SetActive(false);
			}
			else
			{
				window.SetActive(true);
			}
		}

		public void clickTab(int index)
		{
			// Every panel is hidden first, so only the chosen index is active afterwards; an index
			// outside panels throws.
			for (int i = 0; i < panels.Length; i++)
			{
				panels[i].SetActive(false);
			}
			panels[index].SetActive(true);

			panels[index].GetComponent<DebugPanel>().init();
			mindex = index;
		}
	}
}
