/*
 * Shows the how-to web page while enabled and hides it when disabled.
 */
using UnityEngine;

using PelroRex.Lib.View;

namespace PelroRex.ToyLink {
	public class HelpView : AbstractWebViewer {
		private void OnEnable () {
			view ("howto_nowtama.html");
		}

		private void OnDisable () {
			hide ();
		}
	}
}
