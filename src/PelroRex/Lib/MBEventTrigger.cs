/*
 * Exposes this component's Awake and OnDestroy callbacks as public UnityEvents, so listeners can
 * be attached in the Inspector or from code.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PelroRex.Lib
{
    public class MBEventTrigger : MonoBehaviour
    {
        public UnityEvent onAwake = new UnityEvent();
        public UnityEvent onDestroy = new UnityEvent();

        private void Awake() => onAwake.Invoke();

        private void OnDestroy() => onDestroy.Invoke();
    }
}
