/*
 * Window component listed under UI/Windows, adding nothing to UIWindow.
 */
using UnityEngine;

namespace PelroRex.UI.Dialogs
{
	[AddComponentMenu( "UI/Windows/NotificationDialog" )]
	public class NotificationDialog : UIWindow
	{

	}
}
