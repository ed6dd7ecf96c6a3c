/*
 * Wraps a UnityEvent that reports a success flag and an optional result object, and keeps the
 * requested method name and its arguments with it for callers and logs.
 */
using UnityEngine;
using UnityEngine.Events;

namespace PelroRex.Lib.Events
{
    public class GameCall:UnityEvent<bool,object>
    {
		private string mlabel;
		private object[] mparam;
		public GameCall(string method, params object[] parameter)
		{
            mlabel = method;
            mparam = parameter;
		}
		public string method
		{
			get
			{
				return mlabel;
			}
		}
		public object[] parameter
		{
			get
			{
				return mparam;
			}
		}
		/// <summary>
		/// Reports the result with no data.
		/// </summary>
		public void Invoke(bool success)
		{
			Invoke(success, null);
		}
		public string paramToString()
		{
			if(mparam == null){
				return "null";
			}
			string str = string.Empty;
			// Each value is followed by a comma, so arguments 1 and "a" give "1,a,"; with no
			// arguments params supplies an empty array and the result is an empty string.
			foreach(var s in mparam){
				str += s + ",";
			}
			return str;
		}

	}

}
