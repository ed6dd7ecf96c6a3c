/*
 * Runs one BLE transfer as a per-frame state machine in Update, started by ReadStart and moved on
 * by framework events. It connects to the peripheral at mindex, sends a start packet for the
 * command and reads a reply. It then sends the main payload and reads the final reply. It ends in
 * state 500, which unsubscribes, calls the callback once and parks in 999. The senddatas2 and
 * readdatas coroutines only push bytes. The receive handler parses replies and advances mstate,
 * and any disconnect before the end fails the transfer.
 */
using UnityEngine;
using System.Collections;
using BLEFramework.Unity;
using System.Collections.Generic;
using PelroRex.Lib.Utils;
using System;
using System.Diagnostics;
using UnityEngine.Events;

namespace PelroRex.Lib.Net
{
	public class BLEReadChild : MonoBehaviour
	{

		int mss;
		/// <summary>
		/// Every state change goes through this setter and is logged.
		/// </summary>
		int mstate{ set { mss = value; ManagerObject.PutLog ("mss:" + value, true); } get{ return mss; } }
		private byte[] senddata;
		private Stopwatch sw2;
		private Coroutine mcol;
		private int mindex;
		private int mcount;
		private int mretry;
		private int mrmode;
		private int mcommand;
		private object[] mparams;
		private bool msuccess;
		private UnityAction<bool,System.Object> mcallback;
		/// <summary>
		/// Reply buffer sized from the f0 0d header; ansoffset counts bytes filled, and mrmode 1
		/// means raw chunks are being copied in.
		/// </summary>
		private byte[] ansbytes;
		private string ansmsg;
		private int ansoffset;
		/// <summary>
		/// Limit counted in Update frames; handlers reset mcount on each packet, so it measures
		/// silence rather than total time.
		/// </summary>
		private int mwaittime;
		private bool msendend;

		void Awake()
		{
			mwaittime = 1800;
			mstate = 0;
			msuccess = false;
			mrmode = 0;
			sw2 = new Stopwatch ();
		}

		// Use this for initialization
		void Start () {
			
		}


		void OnEnable() {
			BLEControllerEventHandler.OnBleDidSendBufferDataEvent += HandleOnBleDidSendBufferDataEvent;

			BLEControllerEventHandler.OnBleDidConnectEvent += HandleOnBleDidConnectEvent;
			BLEControllerEventHandler.OnBleDidDisconnectEvent += HandleOnBleDidDisconnectEvent;
			BLEControllerEventHandler.OnBleDidReceiveDataEvent += HandleOnBleDidReceiveDataEvent;
		}

		void OnDisable() {
			BLEControllerEventHandler.OnBleDidSendBufferDataEvent -= HandleOnBleDidSendBufferDataEvent;

			BLEControllerEventHandler.OnBleDidConnectEvent -= HandleOnBleDidConnectEvent;
			BLEControllerEventHandler.OnBleDidDisconnectEvent -= HandleOnBleDidDisconnectEvent;
			BLEControllerEventHandler.OnBleDidReceiveDataEvent -= HandleOnBleDidReceiveDataEvent;
		}

		void Update()
		{
			switch (mstate) {
			//再接続
			case 210:
			// ReadStart sets 210, which moves to 211 to connect; Awake's 0 only reaches 1, which
			// does nothing.
			case 0:
				mstate++;
				mretry = 0;
				break;
			case 211:
				mcount = 0;
				// If connecting cannot start the transfer ends; otherwise 212 counts frames until
				// the connect event sets 220.
				var b = BLEController.ConnectPeripheralAtIndex (mindex);
				if (b) {
					mstate++;
				} else {
					ansmsg = "connect failed";
					mstate = 500;
				}

				break;
			case 212:
				if (mcount > mwaittime) {
					ansmsg = "connect timeout";
					mstate = 500;
				} else {
					mcount++;
				}

				break;
			// Each x0 state stops the previous coroutine before its x1 state starts the next,
			// since mcol holds only one.
			case 220:
				if (mcol != null)
					StopCoroutine (mcol);
				mstate++;
				mretry = 0;
				break;
			case 221:

				mstate++;
				mcount = 0;
				byte[] startarr = null;
				if (mcommand == 1) {
					startarr = ByteManagement.GetVisitStartBytes ();
				} else if (mcommand == 2) {
					startarr = ByteManagement.GetBackStartBytes ();
				} else if (mcommand == 3) {
					startarr = ByteManagement.GetOmiyaStartBytes ();
				} else if (mcommand == 4) {
					var bkind = (int)mparams [1];
					var pkind = (int)mparams [2];
					ManagerObject.PutLog ("send1param bk=" + bkind + ",pk=" + pkind, true);
					startarr = ByteManagement.GetProposeStartBytes (bkind, pkind);
				}
				// senddatas2 moves 222 to 223 itself when done, which is why 222 and 242 do
				// nothing here.
				mcol = StartCoroutine ("senddatas2", startarr);
				break;
			case 222:
				break;
			// 223 and 243 leave only on the f0 0c reply or a disconnect; Update counts no frames
			// here.
			case 223:
				break;
			case 230:
				if (mcol != null)
					StopCoroutine (mcol);
				mstate++;
				mretry = 0;
				break;
			case 231:
				mstate++;
				mcount = 0;
				mrmode = 0;
				mcol = StartCoroutine ("readdatas");
				break; 
			case 232:
				// mretry is reset to 0 in 230, so a timeout goes to 500 with read1 timeout.
				if (mcount > mwaittime) {
					ManagerObject.PutLog ("timeout:" + mstate, true);
					if (mretry >= 0) {
						ansmsg = "read1 timeout";
						mstate = 500;
					} else {
						mretry++;
						mstate = 231;
					}
				} else {
					mcount++;
				}
				break; 
			case 233:
				break;
			case 240:
				if (mcol != null)
					StopCoroutine (mcol);
				mstate++;
				mretry = 0;
				break;
			
			case 241:
				mstate++;
				mcount = 0;
				byte[] bs = null;
				if (mcommand == 1) {
					bs = ByteManagement.GetVisitBytes ();
				} else if (mcommand == 2) {
					// Parameters are cast by fixed position; command 4 unpacks all seven entries
					// in the order BLEManager.kekkon builds them.
					bs = ByteManagement.GetBackBytes ((int)mparams [0], (Texture2D)mparams [1]);
				} else if (mcommand == 3) {
					bs = ByteManagement.GetOmiyaBytes ((TextAsset)mparams [0], (int)mparams [1]);
				} else if (mcommand == 4) {
					var ssex = (int)mparams [0];
					var bkind = (int)mparams [1];
					var pkind = (int)mparams [2];
					var gpt = (int)mparams [3];
					var vdata = (byte[])mparams [4];
					var cdata = (byte[])mparams [5];
					ManagerObject.PutLog ("send2param sex=" + ssex + ",bkind=" + bkind + ",pkind=" + pkind + ",gpt=" + gpt, true);
					var avatarTex = (Texture2D)mparams [6];
					bs = ByteManagement.GetProposeBytes (bkind, pkind, ssex, gpt, vdata, cdata, null, avatarTex);
				}
				mcol = StartCoroutine ("senddatas2", bs);
				break;
			case 242:
				break;
			case 243:
				break;
			case 250:
				if (mcol != null)
					StopCoroutine (mcol);
				mstate++;
				mretry = 0;
				break;
			case 251:
				mstate++;
				mcount = 0;
				mrmode = 0;
				mcol = StartCoroutine ("readdatas");
				break;
			case 252:
				if (mcount > mwaittime) {
					ManagerObject.PutLog ("timeout:" + mstate, true);
					if (mretry >= 0) {
						mstate = 500;
						ansmsg = "read2 timeout";
					} else {
						mretry++;
						mstate = 251;
					}

				} else {
					mcount++;
				}

				break;
			case 253:
				break;
			case 500:
				// Set to 999 first so this runs once and later disconnects are ignored; OnDisable
				// unsubscribes before the callback, which in BLEManager destroys this object.
				mstate = 999;
				if (mcol != null)
					StopCoroutine (mcol);
				OnDisable ();
				if (mcallback != null) {
					if (msuccess) {
						// Only the end marker in 252 sets msuccess, so every other path reports
						// ansmsg.
						mcallback (msuccess, ansbytes);
					} else {
						mcallback (msuccess, ansmsg);
					}
				}
				break;
			default:
				break;
			}
		}
		private void HandleOnBleDidSendBufferDataEvent()
		{
			msendend = true;
		}
		private void HandleOnBleDidReceiveDataEvent(byte[] data)
        {
			switch (mstate) {
			case 223:
			case 243:
				// After a send, f0 0c starts the read phase: 223 goes to 230, 243 to 250.
				if (data.Length >= 2) {
					if (data [0] == 0xf0 && data [1] == 0x0c) {
						mcount = 0;

						if (mstate == 223) {
							mstate = 230;
						} else if (mstate == 243) {
							mstate = 250;
						}
					}
				}
				break;
			case 232:
			case 252:
				// f0 0d gives the reply length and allocates the buffer, f0 4d ends the read and
				// advances to 233 or 253, and any other packet while mrmode is 1 is data.
				if (data.Length >= 2 && data [0] == 0xf0 && data [1] == 0x0d) {
					//正常レスポンス（読み出し開始）
					mcount = 0;

					// BitConverter uses the platform byte order; for example bytes 0x10 0x00 give
					// 16 on a little-endian device.
					var len = (int)BitConverter.ToUInt16 (data, 2);
					ManagerObject.PutLog ("ansdata length=" + len, true);
					sw2.Reset ();
					sw2.Start ();
					if (len <= 0) {
						ansmsg = "ansdata length 0";
						mstate = 500;
						ansbytes = null;
					} else {
						ansbytes = new byte[len];
						ansoffset = 0;
						mrmode = 1;

					}

				} else if (data.Length >= 2 && data [0] == 0xf0 && data [1] == 0x4d) {
					//読み出し終了
					mcount = 0;
					sw2.Stop ();
					ManagerObject.PutLog ("get ansdata complete. sw = " + sw2.ElapsedMilliseconds + " ms", true);
					if (mstate == 252) {
						msuccess = true;
					}
					mstate++;
				} else if (mrmode == 1) {
					//読み出し中のデータ
					mcount = 0;
					// A chunk that would overrun is dropped whole: with len 40 and 38 filled, a
					// 19-byte chunk is skipped and ansoffset stays 38.
					if (ansbytes.Length >= ansoffset + data.Length) {
						Buffer.BlockCopy ((Array)data, 0, (Array)ansbytes, ansoffset, data.Length);
						ansoffset += data.Length;
					}
				}
				break;
			case 233:
			case 253:
				if (data.Length >= 2) {
					if (data [0] == 0xf0 && data [1] == 0x0c) {
						mcount = 0;
						// On the closing f0 0c, no buffer or a first byte of 0xff fails; otherwise
						// 233 goes on to send the payload and 253 finishes with success.
						if (ansbytes == null) {
							ansmsg = "ansdata null";
							mstate = 500;
						} else if (ansbytes[0] == 0xff) {
							ansmsg = "ansdata is FF";
							mstate = 500;
							ansbytes = null;
						} else {
							ManagerObject.PutLog ("ansdata success", true);
							if (mstate == 233) {
								mstate = 240;
							} else if (mstate == 253) {
								mstate = 500;
							}
						}
					}
				}
				break;

			}
		}
		private void HandleOnBleDidDisconnectEvent()
		{
			ManagerObject.PutLog ("HandleOnBleDidDisconnectEvent", true);
			// Disconnects after 500 or 999 are ignored; earlier ones fail with the state number in
			// the message.
			if (mstate != 500 && mstate != 999) {
				ansmsg = "sudden disconnected peripheral:" + mstate;
				mstate = 500;
			}
		}
		private void HandleOnBleDidConnectEvent()
		{
			ManagerObject.PutLog ("HandleOnBleDidConnectEvent", true);
			// Counted only while waiting in 212.
			if (mstate == 212) {
				mstate = 220;
			}
		}

		/// <summary>
		/// Called right after the child is spawned; 210 lets the next Update begin connecting to
		/// index from BLEManager's scan result.
		/// </summary>
		public void ReadStart(int index,int command,object[] parameters,UnityAction<bool,System.Object> callback)
		{
			ManagerObject.PutLog ("command " + command + " start", true);
			mstate = 210;
			mindex = index;
			ansbytes = null;
			mcommand = command;
			mparams = parameters;
			mcallback = callback;
		}

		/// <summary>
		/// Waits 0.5 s and sends the 3-byte read request; it changes no state, since the reply
		/// packets do.
		/// </summary>
		IEnumerator readdatas()
		{
			ManagerObject.PutLog ("readdatas", true);
			yield return new WaitForSeconds (0.5f);
			//0xf08eのコマンドを送る
			byte[] readDataCommand = new byte[3];
			readDataCommand [0] = 0xf0;
			readDataCommand [1] = 0x8e; 
			readDataCommand [2] = 0x0d; 

			BLEController.SendData(readDataCommand);
		}


		/// <summary>
		/// Sends f0 8d, then the data in 19-byte pieces through SendBufferData, then f0 cd, with
		/// short pauses; the send-buffer event, not a timer, marks the pieces as sent.
		/// </summary>
		IEnumerator senddatas2(byte[] data)
		{
			ManagerObject.PutLog ("senddatas2", true);
			yield return new WaitForSeconds (0.5f);
			Stopwatch sw = new Stopwatch ();
			sw.Start ();
			ManagerObject.PutLog ("senddatas:" + data.Length + " bytes data sending...", true);

			byte[] buffer; 
			buffer = new byte[2];
			buffer [0] = 0xf0;
			buffer [1] = 0x8d;
			BLEController.SendData (buffer);
			//データ送信準備完了通知

			//対策
			yield return new WaitForSeconds (0.06f);
			//19byte ずつに分けて送信する。
			int Length = 19; // 分割数
			msendend = false;
			BLEController.SendBufferData (data, Length);
			while (msendend == false) {
				yield return null;
			}
			yield return new WaitForSeconds (0.06f);
			//データ送信終了通知
			buffer = new byte[2];
			buffer [0] = 0xf0;
			buffer [1] = 0xcd;
			BLEController.SendData (buffer);
			// Moves 222 to 223 or 242 to 243, where the f0 0c reply is awaited.
			mstate++;
			sw.Stop ();
			ManagerObject.PutLog ("send comp sw = " + sw.ElapsedMilliseconds + " ms", true);
		}
	}

}
