/*
 * Toggle that tints its image to match whether it is interactable.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.UI.Elements
{
	[AddComponentMenu( "UI/DataElements/SpriteToggle" )]
	public class SpriteToggle : SpriteDataElement<Toggle>
	{
		public bool UIElementEnabled
		{
			set
			{
				ControlComponent.interactable = value;

				// Enabling resets the tint to white, and disabling copies the Toggle's
				// disabledColor so the image dims with the control.
				if( value ) {
					ImageDataComponent.color = Color.white;
				} else {
					ImageDataComponent.color = ControlComponent.colors.disabledColor;
				}
			}
		}
	}
}
