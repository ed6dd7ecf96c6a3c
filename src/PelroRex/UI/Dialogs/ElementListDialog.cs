using UnityEngine;
using PelroRex.UI.Elements;

namespace PelroRex.UI.Dialogs
{
	/// <summary>
	/// A window listing one element per data item, made from the window's element prefab.
	/// </summary>
	public class ElementListDialog<TElement, TData> : UIWindow
		where TElement : DataElement<TData>
	{
		[SerializeField, Required]
		private TElement ElementPrefab;

		[SerializeField, Required]
		private Transform ElementsParent;

		public ElementListDialog<TElement, TData> AddElements( TData[] items )
		{
			for( int i = 0; i < items.Length; i++ ) {
				TElement element = Instantiate( ElementPrefab, ElementsParent );
				element.name = ElementPrefab.name + ( i + 1 );
				element.SetData( items[i] );
				ElementAdded( element, i );
			}
			return this;
		}

		protected virtual void ElementAdded( TElement element, int element_number )
		{
		}
	}
}
