/*
 * Shows a string through a required Text component, alongside a control of the generic type;
 * SetData replaces the displayed text directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PelroRex.UI.Elements
{
	public class StringDataElement<ElementType> : ControlDataElement<ElementType, string>
		where ElementType : UIBehaviour
	{
		[SerializeField, Required]
		protected Text StringDataComponent;

		public override void SetData( string data )
		{
			StringDataComponent.text = data;
		}
	}
}
