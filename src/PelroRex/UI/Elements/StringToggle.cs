/*
 * Toggle form of StringDataElement, addable from the component menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.UI.Elements
{
	[AddComponentMenu( "UI/DataElements/StringToggle" )]
	public class StringToggle : StringDataElement<Toggle>
	{
	}
}
