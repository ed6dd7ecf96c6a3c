/*
 * Empty MonoBehaviour base for the UI element classes.
 */
using UnityEngine;

namespace PelroRex.UI
{
	public class UIElement : MonoBehaviour
	{
	}
}
