/*
 * Shows a Sprite through a required Image component, alongside a control of the generic type;
 * SetData replaces the image's sprite directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PelroRex.UI.Elements
{
	public class SpriteDataElement<ElementType> : ControlDataElement<ElementType, Sprite>
		where ElementType : UIBehaviour
	{
		[SerializeField, Required]
		protected Image ImageDataComponent;

		public override void SetData( Sprite data )
		{
			ImageDataComponent.sprite = data;
		}
	}
}
