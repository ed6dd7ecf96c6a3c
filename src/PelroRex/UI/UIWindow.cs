using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace PelroRex.UI
{
	/// <summary>
	/// Base of the windows put on screen; Setup prepares a window before it is shown, and Close
	/// (its close button) runs the close actions and takes the window away.
	/// </summary>
	public class UIWindow : MonoBehaviour
	{
		private readonly List<UnityAction> closeActions = new List<UnityAction>();

		public virtual void Setup()
		{
		}

		public UIWindow AddCloseAction( UnityAction action )
		{
			closeActions.Add( action );
			return this;
		}

		public void Close()
		{
			foreach( var action in closeActions ) {
				action();
			}
			Destroy( gameObject );
		}
	}
}
