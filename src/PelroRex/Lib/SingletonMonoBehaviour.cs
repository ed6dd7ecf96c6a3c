/*
 * Keeps one shared static instance per subclass T. The Instance getter finds it lazily by scanning
 * objects with the tags in findTags for a T component. Awake registers the first component it sees
 * and destroys later duplicates.
 */
using UnityEngine;

namespace PelroRex.Lib
{
	/// <summary>
	/// Singletonとして利用する場合に継承する抽象クラス.
	/// </summary>
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		protected static T instance;

		protected static readonly string[] findTags = { "GameController" };

		protected SingletonMonoBehaviour ()
		{
		}

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					var t = typeof(T);

					foreach(var tag in findTags)
					{
						var objs = GameObject.FindGameObjectsWithTag(tag);
						for(int i = 0; i < objs.Length; ++i)
						{
							// A failed GetComponent leaves instance null, so the scan moves on to
							// the next tagged object.
							instance = (T) objs[i].GetComponent(t);
							if(instance != null)
							{
								return instance;
							}
						}
					}

					Debug.LogWarning (string.Format ("{0} is not found", t.Name));
				}

				return instance;
			}
		}

		protected virtual void Awake()
		{
			CheckInstance();
		}

		protected bool CheckInstance()
		{
			if (instance == null)
			{
				instance = (T) this;
				return true;
			}
			else if (Instance == this)
			{
				return true;
			}

			// Only the duplicate component is removed, not its GameObject, and the caller gets
			// false.
			Destroy(this);
			return false;
		}
	}
}
