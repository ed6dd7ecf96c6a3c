/*
 * Drives Bluetooth LE work through BLEFramework. scan starts the framework and scans for
 * peripherals. visit, backhome and kekkon rescan until the target uuid is seen, then hand the
 * transfer to a spawned BLEReadChild. Framework events reach the handlers below, which only set
 * status fields (0 pending, 1 done, 9 failed) that the coroutines poll each frame. Those fields,
 * muuid, uuidcheck and child are shared, so one operation should run at a time. Results return
 * through the caller's callback as (true, data) or (false, message).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using BLEFramework.Unity;
using PelroRex.Lib.Model;

namespace PelroRex.Lib.Net
{
	public class BLEManager :MonoBehaviour, IBLEConnecter
	{
		/// <summary>
		/// Prefab that must carry a BLEReadChild; one copy is spawned per transfer and destroyed in
		/// mGetByte.
		/// </summary>
		public GameObject childprefab;
		//スキャン完了
		private int minitble;
		/// <summary>
		/// Status flags polled by the coroutines: 0 while waiting, 1 on success, 9 on failure, with
		/// errmsg holding the failure text.
		/// </summary>
		private int mgetperipherals;
		private int mget_byte;
		private byte[] byteData;
		private string errmsg;
		private string muuid;
		/// <summary>
		/// Index of the peripheral whose uuid equals muuid in the full scan list, not in pJsons; it
		/// is passed to ReadStart as the connection index.
		/// </summary>
		private int uuidcheck;
		private List<PeripheralJson> pJsons;
		private GameObject child;

		void Awake(){
		}

		void OnEnable() {
			// Subscribed only while enabled, so a disabled manager stops updating its status
			// fields.
			BLEControllerEventHandler.OnBleDidCompletePeripheralScanEvent += HandleOnBleDidCompletePeripheralScanEvent;
			BLEControllerEventHandler.OnBleDidCompletePeripheralScanErrorEvent += HandleOnBleDidCompletePeripheralScanErrorEvent;
			BLEControllerEventHandler.OnBleDidInitializeEvent += HandleOnBleDidInitializeEvent;
			BLEControllerEventHandler.OnBleDidInitializeErrorEvent += HandleOnBleDidInitializeErrorEvent;
		}

		void OnDisable() {
			BLEControllerEventHandler.OnBleDidCompletePeripheralScanEvent -= HandleOnBleDidCompletePeripheralScanEvent;
			BLEControllerEventHandler.OnBleDidCompletePeripheralScanErrorEvent -= HandleOnBleDidCompletePeripheralScanErrorEvent;
			BLEControllerEventHandler.OnBleDidInitializeEvent -= HandleOnBleDidInitializeEvent;
			BLEControllerEventHandler.OnBleDidInitializeErrorEvent -= HandleOnBleDidInitializeErrorEvent;
		}
		//失敗
		void HandleOnBleDidInitializeErrorEvent(string errorMessage)
		{
			ManagerObject.PutLog("HandleOnBleDidInitializeErrorEvent:" + errorMessage, true);
			minitble = 9;
			errmsg = errorMessage;
		}
		//成功
		void HandleOnBleDidInitializeEvent()
		{
			ManagerObject.PutLog("HandleOnBleDidInitializeEvent", true);
			minitble = 1;
		}
		//成功
		void HandleOnBleDidCompletePeripheralScanEvent(List<object> peripherals, List<object> uuid_addressPeripherals)
		{
			ManagerObject.PutLog("HandleOnBleDidCompletePeripheralScanEvent", true);
			pJsons = new List<PeripheralJson> ();
			for (int i = 0; i < peripherals.Count; i++) {
				var p = new PeripheralJson ();
				p.title = (string)peripherals [i];
				p.uuid = (string)uuid_addressPeripherals [i];
				// Matching uses the unfiltered index i, so uuidcheck can point at a device that
				// pJsons omits; with several equal uuids the last index wins.
				if (muuid != null) {
					if (p.uuid == muuid) {
						uuidcheck = i;
					}
				}
				ManagerObject.PutLog ("find device " + i + ": " + p.title, true);
				// Only peripherals with this exact name reach the list returned by scan.
				if (p.title == "TMGC_meets") {
					pJsons.Add (p);
				}
			}
			mgetperipherals = 1;
		}
		//失敗
		void HandleOnBleDidCompletePeripheralScanErrorEvent(string errorCode)
		{
			ManagerObject.PutLog("HandleOnBleDidCompletePeripheralScanErrorEvent:" + errorCode, true);
			mgetperipherals = 9;
			errmsg = errorCode;
		}

		/// <summary>
		/// Initializes the framework, then scans. A scan error is retried after 2 s, and the
		/// callback gets false on the seventh failure (retry 0 to 5 are retried, retry 6 exceeds
		/// 5). On success it gets the filtered List&lt;PeripheralJson&gt;.
		/// </summary>
		public IEnumerator scan(UnityAction<bool,System.Object> callback)
		{

			yield return new WaitForSeconds (0.2f);
			// Reset before InitBLEFramework so the loop waits only for this call's init event.
			minitble = 0;
			BLEController.InitBLEFramework ();
			while (minitble == 0) {
				yield return null;
			}
			//失敗
			if (minitble == 9) {
				callback (false, errmsg);
				yield break;
			}
			//成功
			yield return new WaitForSeconds (0.2f);
			// Cleared so a plain scan does not update uuidcheck.
			muuid = null;
			var retry = 0;
			while (true) {
				mgetperipherals = 0;
				BLEController.ScanForPeripherals ();
				while (mgetperipherals == 0) {
					yield return null;
				}
				//失敗
				if (mgetperipherals == 9) {
					if (retry > 5) {
						callback (false, errmsg);
						yield break;
					}
				}
				//成功
				if (mgetperipherals == 1) {
					break;
				}
				retry++;
				yield return new WaitForSeconds (2.0f);
			}
			callback (true, pJsons);


		}

		/// <summary>
		/// Rescans until a scan succeeds and contains muuid. A scan error or a result without the
		/// uuid counts as a miss, with 1 s between tries and failure after seven misses. On failure
		/// uuidcheck stays below zero, which callers test to stop without calling back twice.
		/// </summary>
		IEnumerator uuidscans(UnityAction<bool,System.Object> callback)
		{
			uuidcheck = -1;
			var cnt = 0;
			while (true) {
				mgetperipherals = 0;
				BLEController.ScanForPeripherals ();
				while (mgetperipherals == 0) {
					yield return null;
				}
				//失敗
				if (mgetperipherals == 9 || uuidcheck < 0) {
					if (cnt > 5) {
						callback (false, "scan retry max error");
						yield break;
					}
					cnt++;
					yield return new WaitForSeconds (1);
				} else if (mgetperipherals == 1 && uuidcheck >= 0) {
					break;
				}
			}
		}

		public IEnumerator visit(string uuid,UnityAction<bool,System.Object> callback)
		{
			yield return new WaitForSeconds (0.2f);
			muuid = uuid;
			yield return uuidscans (callback);
			if (uuidcheck < 0) {
				yield break;
			}

			yield return new WaitForSeconds (0.2f);
			mget_byte = 0;
			object[] param = null;
			// The child runs connect, send and receive on its own; command 1 takes no parameters,
			// and the result arrives in mGetByte, which sets mget_byte for the loop below.
			child = Instantiate (childprefab, Vector3.zero, Quaternion.identity);
			child.name = "blethread";
			child.transform.parent = this.gameObject.transform;
			child.GetComponent<BLEReadChild> ().ReadStart (uuidcheck,1,param,mGetByte);
			while (mget_byte == 0) {
				yield return null;
			}
			if (mget_byte == 9) {
				callback (false, errmsg);
				yield break;
			}

			callback (true, byteData);
		}

		public IEnumerator backhome(string uuid,Texture2D avatarTex,UnityAction<bool,System.Object> callback)
		{
			yield return new WaitForSeconds (0.2f);
			muuid = uuid;
			yield return uuidscans (callback);
			if (uuidcheck < 0) {
				yield break;
			}

			yield return new WaitForSeconds (0.2f);
			mget_byte = 0;
			// Command 2 reads params[0] as an int and params[1] as the avatar texture.
			object[] param = new object[]{0,avatarTex};
			child = Instantiate (childprefab, Vector3.zero, Quaternion.identity);
			child.name = "blethread";
			child.transform.parent = this.gameObject.transform;
			child.GetComponent<BLEReadChild> ().ReadStart (uuidcheck,2,param,mGetByte);
			while (mget_byte == 0) {
				yield return null;
			}
			if (mget_byte == 9) {
				callback (false, errmsg);
				yield break;
			}

			callback (true, byteData);
		}

		public IEnumerator kekkon(string uuid,int csex,int bkind,int pkind,byte[] visitData,byte[] charaData,Texture2D avatarTex,UnityAction<bool,System.Object> callback)
		{
			yield return new WaitForSeconds (0.2f);
			muuid = uuid;
			yield return uuidscans (callback);
			if (uuidcheck < 0) {
				yield break;
			}
			yield return new WaitForSeconds (0.2f);
			var getpp = 0;
			// Order must match the indices BLEReadChild reads for command 4: sex, two kinds, a
			// point value (0 here), visit data, character data, avatar texture.
			object[] param = new object[]{csex,bkind,pkind,getpp,visitData,charaData,avatarTex};
			mget_byte = 0;
			child = Instantiate (childprefab, Vector3.zero, Quaternion.identity);
			child.name = "blethread";
			child.transform.parent = this.gameObject.transform;
			child.GetComponent<BLEReadChild> ().ReadStart (uuidcheck,4,param,mGetByte);
			while (mget_byte == 0) {
				yield return null;
			}
			if (mget_byte == 9) {
				callback (false, errmsg);
				yield break;
			}

			callback (true, byteData);
		}
		/// <summary>
		/// Completion callback from BLEReadChild: destroys the child, then sets mget_byte; data is
		/// a byte array on success and an error string on failure.
		/// </summary>
		private void mGetByte(bool success,object data){
			ManagerObject.PutLog ("getbyte:" + success + "," + data, true);
			Destroy (child);
			if (success) {
				ManagerObject.PutLog ("thread success", true);
				mget_byte = 1;
				byteData = (byte[])data;
			} else {
				mget_byte = 9;
				byteData = null;
				errmsg = (string)data;
			}
		}

	}

}
