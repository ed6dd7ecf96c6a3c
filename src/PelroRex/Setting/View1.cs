/*
 * An empty MonoBehaviour whose enable and disable hooks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Setting
{
	public class View1 : MonoBehaviour
	{
		public View1()
		{
		}

		void OnEnable()
		{

		}

		void OnDisable()
		{
		}
	}
}
