using UnityEngine;

namespace PelroRex.UI
{
	/// <summary>
	/// Puts windows on screen.
	/// </summary>
	public class UIManager
	{
		/// <summary>
		/// An instance of the window prefab, set up and shown; a modal one is drawn over the rest
		/// of its scene.
		/// </summary>
		public static T ShowModal<T>( T prefab, bool modal ) where T : UIWindow
		{
			T window = Object.Instantiate( prefab );
			window.name = prefab.name;
			if( modal ) {
				window.transform.SetAsLastSibling();
			}
			window.Setup();
			return window;
		}
	}
}
