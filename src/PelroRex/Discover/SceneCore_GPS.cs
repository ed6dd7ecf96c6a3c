/*
 * Implements IReceiver, but its Start and receive methods are empty, so it reacts to no message.
 */
using PelroRex.Lib;
using PelroRex.Lib.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;


namespace PelroRex.Discover
{
    public class SceneCore_GPS : MonoBehaviour, IReceiver
    {
        // Use this for initialization
        void Start()
        {
        }

        public void receive(params object[] parameter)
        {
        }

    }
}
