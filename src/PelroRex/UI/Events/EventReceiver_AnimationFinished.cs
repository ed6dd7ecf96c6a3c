/*
 * Lets code subscribe and unsubscribe actions that run when AnimationFinished is invoked, a
 * private method reachable by name, as from Unity animation events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PelroRex.UI.Events
{
	public class EventReceiver_AnimationFinished : MonoBehaviour
	{
		private UnityEvent _onAnimationFinished = new UnityEvent();

		public void Subscribe( UnityAction action )
		{
			_onAnimationFinished.AddListener( action );
		}

		public void UnSubscribe( UnityAction action )
		{
			_onAnimationFinished.RemoveListener( action );
		}


		void AnimationFinished()
		{
			_onAnimationFinished.Invoke();
		}
	}
}
