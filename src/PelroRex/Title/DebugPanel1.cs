/*
 * Shows a scrolling log on a debug panel. addlog appends text and keeps only the newest 15000
 * characters. While the panel is enabled, it starts a coroutine that snaps the scroll view to the
 * bottom after 0.2 s. getLog returns the whole text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Title
{
  /// <summary>
  /// デバッグパネル１ ログ表示
  /// </summary>
  public class DebugPanel1 : DebugPanel
  {
    public Text putlog;
    public ScrollRect scrollRect;

    /// <summary>
    /// True only between OnEnable and OnDisable, so scroll coroutines are started only while the
    /// object is active.
    /// </summary>
    private bool ready;

	  public DebugPanel1()
    {
    }

    private void Awake()
    {
      ready = false;
    }


    #region PublicMethod

    /// <summary>
    /// ログ追加
    /// </summary>
    /// <param name="log">ログ文字列</param>
    /// <param name="eflag">改行する</param>
    public void addlog(string log, bool eflag=true)
    {
      putlog.text += log;
      putlog.text += (eflag) ? "\n" : string.Empty;

      // Example: at 15010 characters, Remove(0, 10) drops the oldest 10 and keeps the last 15000.
      if (putlog.text.Length > 15000)
      {
        string remain = putlog.text.Remove(0, putlog.text.Length - 15000);
        putlog.text = remain;
      }

      if (ready)
      {
        StartCoroutine(putlogend());
      }
    }
    #endregion

    private void OnEnable()
    {
      ready = true;
      StartCoroutine(putlogend());
    }

    /// <summary>
    /// ログ取得
    /// </summary>
    /// <returns>ログ</returns>
    public override string getLog()
    {
      return putlog.text;
    }

    private void OnDisable()
    {
      ready = false;
      StopAllCoroutines();
    }

    /// <summary>
    /// スクロールを末尾へ
    /// </summary>
    /// <returns>コルーチン</returns>
    private IEnumerator putlogend()
    {
      yield return new WaitForSeconds(0.2f);
      scrollRect.verticalNormalizedPosition = 0;
      yield break;
    }

  }
}
