/*
 * Implements the same IBLEConnecter coroutines without radio work. Each coroutine waits one frame
 * and then reports success. scan returns a single fixed peripheral entry, visit returns the bytes
 * of the visit_hutago1 text resource, and backhome and kekkon return the boolean true instead of a
 * byte array.
 */
using UnityEngine;
using System.Collections;
using BLEFramework.Unity;
using System.Collections.Generic;
using UnityEngine.Events;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Net
{
	public class BLEManagerStub : MonoBehaviour, IBLEConnecter
	{

		public IEnumerator scan(UnityAction<bool,System.Object> callback)
		{

			yield return null;
			var plist = new List<PeripheralJson>();
			var json = new PeripheralJson();
			json.title = "TMGC_meets";
			json.uuid = "ASDFASDFASDF";
			plist.Add (json);
			callback (true, plist);
		}


		public IEnumerator visit(string uuid,UnityAction<bool,System.Object> callback)
		{
			yield return null;
			UnityEngine.TextAsset ta = Resources.Load ("visit_hutago1") as TextAsset;
			callback (true, ta.bytes);
		}

		public IEnumerator backhome(string uuid,Texture2D avatarTex,UnityAction<bool,System.Object> callback)
		{
			yield return null;
			callback (true,true);
		}

		public IEnumerator kekkon(string uuid,int csex,int bkind,int pkind,byte[] visitData,byte[] charaData,Texture2D avatarTex,UnityAction<bool,System.Object> callback)
		{
			yield return null;
			callback (true,true);
		}
	}
}
