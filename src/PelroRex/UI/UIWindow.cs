using UnityEngine;

namespace PelroRex.UI
{
	/// <summary>
	/// Base of the windows put on screen; Setup prepares a window before it is shown.
	/// </summary>
	public class UIWindow : MonoBehaviour
	{
		public virtual void Setup()
		{
		}
	}
}
