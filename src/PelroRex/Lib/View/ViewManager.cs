/*
 * Drives scene navigation. change replaces every loaded scene with one scene and records history
 * for back, while add and delete load and unload additive overlay scenes. Every scene operation is
 * serialized through the static mlabel: a coroutine waits until it is null, claims it, and clears
 * it at the end. After loading, each root IReceiver gets the parameters, and the first IReadyable
 * is polled before the loading cover hides. init must run before change or back, since Awake
 * leaves records and history null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using PelroRex.Lib.Events;

namespace PelroRex.Lib.View
{
	public class ViewManager : MonoBehaviour ,IViewer,ISystemViewer
	{
		[SerializeField] private GameObject loading1;//screen
		[SerializeField] private GameObject loading2;//dialog
		[SerializeField] private GameObject syserr;

		/// <summary>
		/// Non-null while a scene operation runs; being static, it is shared by every instance.
		/// </summary>
		private static string mlabel;
		private Dictionary<string,object[]> records;
		private List<string> historys;
		/// <summary>
		/// Holds the label that was current when the last change was requested, returned by
		/// GetBackLabel.
		/// </summary>
		private string mblabel = null;

		private void Awake()
		{
			mlabel = null;
			mblabel = null;
			records = null;
			historys = null;
		}
		public void init()
		{
			mlabel = null;
			mblabel = null;
			records = new Dictionary<string,object[]>();
			historys = new List<string>();
		}

		public int numHistoryLength{get{return historys.Count;}}
		public string GetBackLabel(){return mblabel;}

		public void systemError(string code,string message)
		{
			syserr.SetActive(true);
			// With debugCode 0, every code except m1 is shown as the generic m2 screen without
			// code or message.
			if(ManagerObject.instance.app.debugCode == 0 && code != "m1")
			{
				syserr.GetComponent<SystemErrorBehaviour>().init("m2",null);
			}
			else
			{
				syserr.GetComponent<SystemErrorBehaviour>().init(code,message);
			}
		}
		public void systemError(int api,int result,int detail)
		{
			// Result 5 maps to the m1 screen; otherwise api 3, result 2, detail 7 build the code
			// "3-2-7".
			if(result == 5)
			{
				systemError("m1",null);
			}
			else
			{
				systemError(api + "-" + result + "-" + detail, "api result detail error");
			}
		}
		public void systemError(int api,int result)
		{
			if(result == 5)
			{
				systemError("m1",null);
			}
			else
			{
				systemError(api + "-" + result, "api result error");
			}
		}
		public void reboot()
		{
			syserr.SetActive(false);
			SceneManager.LoadScene(0);
		}
		private void sethistory(string label,object[] param)
		{
			if(records.ContainsKey(label))
			{
				records[label] = param;
			}
			else
			{
				records.Add(label,param);
			}
			// Revisiting a label truncates history from it onward before re-adding it, so [A,B,C]
			// then B gives [A,B] with no duplicates.
			int index = historys.IndexOf(label);
			if(index >= 0)
			{
				historys.RemoveRange(index,historys.Count-index);
			}
			historys.Add(label);
			string str = "history:";
			foreach(string text in historys)
			{
				str += text + ",";
			}
			Debug.Log(str);
		}
		public void back()
		{
			// Goes to the second-to-last entry with its stored parameters; sethistory then trims
			// history to it, so [A,B,C] becomes [A,B].
			int index = historys.Count-2;
			if(index >= 0)
			{
				string label = historys[index];
				object[] param = records[label];
				change(label,param);
			}
			else
			{
				Debug.LogError("ViewManager.back:no history");
			}
		}
		public void change(string label,params object[] parameter)
		{
			string str = string.Empty;
			foreach(object obj in parameter)
			{
				str += obj + ",";
			}
			Debug.Log("ViewManager.chage:" + label + ":" + str);
			if(historys.Count > 0)
			{
				// mblabel is set when change is requested, before the scene actually switches.
				mblabel = historys[historys.Count-1];
			}
			else
			{
				mblabel = null;
			}
			StartCoroutine(replacescene(label,parameter));
		}

		/// <summary>
		/// Shows or hides the screen cover (level 1) or dialog cover (level 2) after 0.1 s; other
		/// levels do nothing.
		/// </summary>
		public IEnumerator viewWait(int level,bool flag){
			yield return new WaitForSeconds(0.1f);
			if(level == 1)
			{
				loading1.SetActive(flag);
			}
			else if(level == 2)
			{
				loading2.SetActive(flag);
			}
		}

		private IEnumerator replacescene(string label,params object[] parameter)
		{
			yield return new WaitForSeconds(0.1f);
			loading1.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			// No yield falls between this check and the assignment, so two waiting coroutines
			// cannot both claim mlabel.
			while(mlabel != null)
			{
				yield return new WaitForSeconds(0.1f);
			}
			mlabel = label;
			sethistory(mlabel,parameter);
			// Unloads scenes from the highest index down until one remains.
			while(SceneManager.sceneCount > 1)
			{
				string sname = SceneManager.GetSceneAt(SceneManager.sceneCount-1).name;
				yield return SceneManager.UnloadSceneAsync(sname);
			}
			yield return Resources.UnloadUnusedAssets();
			yield return SceneManager.LoadSceneAsync(label,LoadSceneMode.Single);
			Scene scene = SceneManager.GetSceneByName(label);
			SceneManager.SetActiveScene(scene);
			IReadyable iready = null;
			// Every root IReceiver gets the parameters, but only the first IReadyable found is
			// awaited, polled every 0.2 s with no timeout.
			foreach(GameObject root in scene.GetRootGameObjects())
			{
				IReceiver receiver = root.GetComponent<IReceiver>();
				if(receiver != null)
				{
					receiver.receive(parameter);
				}
				if(iready == null)
				{
					iready = root.GetComponent<IReadyable>();
				}
			}
			if(iready != null)
			{
				while(!iready.ready())
				{
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return new WaitForSeconds(0.2f);
			loading1.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			mlabel = null;
		}
		private IEnumerator loadscene(string label,params object[] parameter)
		{
			yield return new WaitForSeconds(0.1f);
			loading2.SetActive(true);
			yield return new WaitForSeconds(0.2f);
			while(mlabel != null)
			{
				yield return new WaitForSeconds(0.1f);
			}
			mlabel = label;
			// Loaded additively, so the active scene stays unchanged.
			yield return SceneManager.LoadSceneAsync(label,LoadSceneMode.Additive);
			Scene scene = SceneManager.GetSceneByName(label);
			IReadyable iready = null;
			foreach(GameObject root in scene.GetRootGameObjects())
			{
				IReceiver receiver = root.GetComponent<IReceiver>();
				if(receiver != null)
				{
					receiver.receive(parameter);
				}
				if(iready == null)
				{
					iready = root.GetComponent<IReadyable>();
				}
			}
			if(iready != null)
			{
				while(!iready.ready())
				{
					yield return new WaitForSeconds(0.2f);
				}
			}
			yield return new WaitForSeconds(0.2f);
			loading2.SetActive(false);
			yield return new WaitForSeconds(0.1f);
			mlabel = null;
		}
		private IEnumerator unloadscene(string label)
		{
			yield return new WaitForSeconds(0.2f);
			while(mlabel != null)
			{
				yield return new WaitForSeconds(0.1f);
			}
			mlabel = label;
			yield return SceneManager.UnloadSceneAsync(label);
			yield return Resources.UnloadUnusedAssets();
			// After unloading, the scene at index 0 becomes active again.
			Scene scene = SceneManager.GetSceneAt(0);
			SceneManager.SetActiveScene(scene);
			mlabel = null;
		}
		public void add(string label,params object[] parameter)
		{
			string str = string.Empty;
			foreach(object obj in parameter)
			{
				str += obj + ",";
			}
			Debug.Log("ViewManager.add:" + label + ":" + str);
			Scene scene = SceneManager.GetSceneByName(label);
			// Adding a scene that is already loaded only logs a warning.
			if(scene.IsValid())
			{
				Debug.LogWarning("ViewManager.add already scene:" + label);
				return;
			}
			StartCoroutine(loadscene(label,parameter));
		}
		public void delete(string label)
		{
			Debug.Log("ViewManager.delete:" + label);
			Scene scene = SceneManager.GetSceneByName(label);
			if(scene.IsValid())
			{
				StartCoroutine(unloadscene(label));
			}
			else
			{
				Debug.LogWarning("ViewManager.delete unknown scene:" + label);
			}
		}
	}
}
