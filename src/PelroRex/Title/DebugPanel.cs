using UnityEngine;

namespace PelroRex.Title
{
	/// <summary>
	/// Base debug tab. Subclasses override init and getLog, and this base copies an empty string.
	/// </summary>
	public class DebugPanel : MonoBehaviour
	{

		public DebugPanel()
		{
		}
		// Use this for initialization
		void Start()
		{
		}

		public virtual void init()
		{
		}

		public virtual string getLog()
		{
			return string.Empty;
		}

		// Update is called once per frame
		void Update()
		{
		}
	}
}
