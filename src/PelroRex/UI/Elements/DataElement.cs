/*
 * Abstract UI element whose subclasses display a value passed to SetData.
 */
namespace PelroRex.UI.Elements
{
	public abstract class DataElement<DataType> : UIElement
	{
		public abstract void SetData( DataType data );
	}
}
