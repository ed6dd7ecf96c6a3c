/*
 * Non-generic subclass of UnityEvent<int> for events carrying one int.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PelroRex.UI.Events
{
	public class UnityIntEvent : UnityEvent<int>
	{
	}
}
