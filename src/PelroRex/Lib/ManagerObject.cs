/*
 * Holds shared endpoints, app data, the player and service interfaces behind one static instance,
 * which has to be assigned before its members are used.
 */
using UnityEngine;
using PelroRex.Lib.Net;
using PelroRex.Lib.View;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Utils;
using PelroRex.Lib.Model;
namespace PelroRex.Lib
{
    public class ManagerObject
	{
		public static ManagerObject instance;
		public AppData app;
		public string webUrl;
		public string abUrl;
		public string apiUrl;
        public string apiKey;
        public IConnector connect{ get; set;}
		public IViewer view{ get; set;}
        public ISoundPlayer sound { get; set; }
		public IDebugger debug{ get; set;}
		public Player player{ get; set;}

		//debug
		public static void PutLog(string message,bool eflag = true)
		{
			// Falls back to the Unity console when no instance or debugger is set, and the eflag
			// value is then dropped.
			if (instance != null && instance.debug != null) {
				instance.debug.PutLog(message, eflag);
			} else {
				Debug.Log (message);
			}
		}

	}
}
