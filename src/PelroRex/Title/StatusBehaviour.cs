/*
 * Keeps one status object alive across scene loads and hides all of its views on start-up.
 */
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib;

namespace PelroRex.Title
{
  /// <summary>
  /// 状態表示ビヘイビア
  /// </summary>
  public class StatusBehaviour : MonoBehaviour
  {
    [SerializeField]
    private GameObject[] views;
    [SerializeField]
    private GameObject debugv;

    // インスタンス変数
    protected static StatusBehaviour instance;

    private void Awake()
    {
      if (instance == null)
      {
        instance = this;
        instance.init();
        DontDestroyOnLoad(gameObject);
      }
      else
      {
        // A later copy re-runs init on the surviving instance, so its views are hidden again, then
        // destroys itself.
        instance.init();
        Destroy(gameObject);
      }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void init()
    {
      foreach(var obj in views)
      {
        obj.SetActive(false);
      }
      // debugv is optional; when set, it must carry a DebugBehaviour.
      if (debugv != null)
      {
        debugv.GetComponent<DebugBehaviour>().init();
      }
    }
  }
}
