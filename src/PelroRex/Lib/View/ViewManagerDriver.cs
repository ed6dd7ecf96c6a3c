/*
 * An IViewer that only logs each navigation call with its label and parameters and changes no
 * scenes.
 */
using UnityEngine;
using PelroRex.Lib.Events;
using PelroRex.Lib.View;

namespace PelroRex.Lib.View
{
	public class ViewManagerDriver : MonoBehaviour,IViewer
	{
		public void change(string label,params object[] parameter)
		{
			string str = string.Empty;
			foreach(object obj in parameter)
			{
				str += obj + ",";
			}
			Debug.Log("ViewManagerDriver.chage:" + label + ":" + str);
		}
		public void add(string label,params object[] parameter)
		{
			string str = string.Empty;
			foreach(object obj in parameter)
			{
				str += obj + ",";
			}
			Debug.Log("ViewManagerDriver.add:" + label + ":" + str);
		}
		public void delete(string label)
		{
			Debug.Log("ViewManagerDriver.delete:" + label);
		}
		public void back()
		{
			Debug.Log("ViewManagerDriver.back:");
		}
		/// <summary>
		/// Returns null, so callers always see no previous view.
		/// </summary>
		public string GetBackLabel(){return null;}
		public void reboot(){Debug.Log("ViewManagerDriver.reboot:");}
	}
}
