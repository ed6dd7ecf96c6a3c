/*
 * Shows the download size in the confirmation dialog. Enabling clears the text, then init writes
 * it; for example, 1500 gives "1.5 MB" and 640 gives "640 KB".
 */
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Title
{
  /// <summary>
  /// メッセージ表示
  /// </summary>
  public class View7 : MonoBehaviour
  {
    [SerializeField]
    private Text subtext;

    private void Awake()
    {
    }

    /// <summary>
    /// viewmanage activates the view before calling init, so the cleared text is refilled.
    /// </summary>
    void OnEnable()
    {
      subtext.text = string.Empty;
    }

    // 初期化
    /// <summary>
    /// ファイルサイズ表示
    /// </summary>
    /// <param name="kbnum">サイズ(KB)</param>
    public void init(int kbnum)
    {
      subtext.text = "ファイルサイズ： ";
      if (kbnum >= 1000)
      {
        subtext.text += string.Format("{0:0.0} MB", kbnum / 1000.0f);
      }
      else
      {
        subtext.text += string.Format("{0} KB", kbnum);
      }
    }
  }
}
