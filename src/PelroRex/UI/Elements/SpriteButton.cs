/*
 * Button form of SpriteDataElement, addable from the component menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.UI.Elements
{
	[AddComponentMenu( "UI/DataElements/SpriteButton" )]
	public class SpriteButton : SpriteDataElement<Button>
	{
	}
}
