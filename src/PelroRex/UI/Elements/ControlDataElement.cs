/*
 * Base for data elements tied to a required serialized UI control of the generic type, exposed
 * read-only as ControlComponent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace PelroRex.UI.Elements
{
	public abstract class ControlDataElement<ElementType, DataType> : DataElement<DataType>
		where ElementType : UIBehaviour
	{
		[SerializeField, Required]
		private ElementType _ControlComponent;
		public ElementType ControlComponent { get { return _ControlComponent; } }
	}
}
