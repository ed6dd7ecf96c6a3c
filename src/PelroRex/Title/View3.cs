/*
 * Animates the asset download progress bar. setProgress turns a 0-100 percent into a target x
 * between -805 and 0, and Update slides the bar toward it at 512 units per second while showing
 * the downloaded size. Once the bar reaches x 0, it stops updating and sends OnCompleteLoad to
 * targetObject once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace PelroRex.Title
{
  /// <summary>
  /// アセット受信画面データダウンロード
  /// </summary>
  public class View3 : MonoBehaviour
  {
    [SerializeField]
    private GameObject targetObject;

    [SerializeField]
    private Text logtext1;
    [SerializeField]
    private Text logtext2;
    [SerializeField]
    private GameObject bar;

    private RectTransform mrect;
    private Vector2 mtarget;

    private bool mend;
    private int mkb;
    private float mprog;


    /// <summary>
    /// 初期化
    /// </summary>
    private void Awake()
    {
        logtext1.text = string.Empty;
        logtext2.text = string.Empty;
        mend = false;
        mprog = 0.0f;
        mkb = 0;
        mrect = bar.GetComponent<RectTransform>();

        mtarget = new Vector2(-805, -3);
        mrect.anchoredPosition = mtarget;
    }

    /// <summary>
    /// ダウンロードサイズ設定
    /// </summary>
    /// <param name="kbnum">サイズ(KB)</param>
    public void init(int kbnum)
    {
      mkb = kbnum;
      if (kbnum >= 1000)
      {
        // Sizes of 1000 KB or more show in MB by dividing by 1000, and the total is appended to
        // logtext1.
        logtext1.text += string.Format("/ {0:0.0} MB", kbnum / 1000.0f);
        logtext2.text = "0.0 MB";
      }
      else
      {
        logtext1.text += "/ " + kbnum + " KB";
        logtext2.text = "0 KB";
      }
      mend = false;
      mprog = 0.0f;
      mtarget.x = -805;
    }

    /// <summary>
    /// 進捗設定
    /// </summary>
    /// <param name="prog">パーセント</param>
    public void setProgress(float prog)
    {
      mprog = prog/100;
      // Lerp clamps to 0..1, so values over 100 still end at 0. Example: 50 gives mprog 0.5 and a
      // target x of -402.5.
      mtarget.x = Mathf.Lerp(-805, 0, mprog);
    }

    /// <summary>
    /// 表示更新
    /// </summary>
    void Update()
    {
      if (mend) return;

      // Example: 2400 KB at 0.5 shows "1.2 MB", and 800 KB at 0.25 shows "200 KB".
      float nowsize = mkb * mprog;

      if (mkb >= 1000)
      {
        // MB
        logtext2.text = string.Format("{0:0.0} MB", nowsize / 1000.0f);
      }
      else
      {
        // KB
        logtext2.text = Mathf.Ceil(nowsize) + " KB";
      }

      mrect.anchoredPosition = Vector2.MoveTowards(mrect.anchoredPosition, mtarget, 512 * Time.deltaTime);
      // mend keeps the completion event from firing again.
      if (Math.Round(mrect.anchoredPosition.x) >= 0)
      {
        mend=true;

        ExecuteEvents.Execute<ITitleEventHandler>(
          target: targetObject,
          eventData: null,
          functor: (reciever, eventData) => reciever.OnCompleteLoad()
        );
      }
    }

  }
}
