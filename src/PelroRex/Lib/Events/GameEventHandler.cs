/*
 * Lets any code raise app-wide notifications through a scene component: each public method raises
 * the matching static event, so listeners subscribe on the class itself without holding a
 * component reference, and every instance feeds the same four events.
 */
using UnityEngine;

namespace PelroRex.Lib.Events
{
    public class GameEventHandler : MonoBehaviour
    {
        public delegate void OnGetInfoEventDelegate(string mes);
        public static event OnGetInfoEventDelegate OnGetInfoEvent;
        public delegate void OnAppUpdateEventDelegate();
        public static event OnAppUpdateEventDelegate OnAppUpdateEvent;
        public delegate void OnUserUpdateEventDelegate();
        public static event OnUserUpdateEventDelegate OnUserUpdateEvent;
        public delegate void OnRemoveSceneEventDelegate(string label);
        public static event OnRemoveSceneEventDelegate OnRemoveSceneEvent;

        public void OnAppUpdate()
        {
            // Raising an event with no subscribers would throw NullReferenceException, so each
            // method checks first and does nothing when no one listens.
            if(OnAppUpdateEvent != null)
            {
                OnAppUpdateEvent();
            }
        }

        public void OnUserUpdate()
        {
            if (OnUserUpdateEvent != null)
            {
                OnUserUpdateEvent();
            }
        }

        public void OnRemoveScene(string label)
        {
            if (OnRemoveSceneEvent != null)
            {
                OnRemoveSceneEvent(label);
            }
        }

        public void OnGetInfo(string mes)
        {
            if (OnGetInfoEvent != null)
            {
                OnGetInfoEvent(mes);
            }
        }


    }
}
