/*
 * Shows the terms of use in a web view. On Awake it builds the terms page address from the app's
 * web base with an Android platform query, hides the sample text and loads the page into a
 * WebViewObject that starts hidden. Messages from the page are only logged, and the web view is
 * hidden again whenever this view is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelroRex.Lib.Sounds;
using PelroRex.Lib.Events;

namespace PelroRex.Title
{
  /// <summary>
  /// 規約画面
  /// </summary>
  public class View8 : MonoBehaviour
  {
    [SerializeField]
    private Camera maincamera;
    [SerializeField]
    private GameObject webviewRoot;
    [SerializeField]
    private GameObject webview;
    [SerializeField]
    private GameObject samletext;

    WebViewObject webviewobject;

    void Awake()
    {
      string url = Lib.ManagerObject.instance.webUrl + "terms.html";
      url += "?f=Android";

      Lib.ManagerObject.PutLog("webview url:" + url, true);

      // サンプル画面の文章は消す
      samletext.SetActive(false);
      // WebViewを見えるようにする
      webview.SetActive(true);

      webviewobject = webview.GetComponent<WebViewObject>();
      webviewobject.Init((msg) => {
        // リンクを踏むとここに飛んでくる
        Debug.Log("Call from Web view : " + msg);
      });
      webviewobject.LoadURL(url);
      webviewobject.SetVisibility(false);
    }

    /// <summary>
    /// Startメソッドはコルーチンで使用可能です
    /// </summary>
    IEnumerator Start()
    {
      // 1フレーム待たないとWebView表示の座標がズレるので
      yield return null;
    }

    void OnDisable()
    {
      webviewobject.SetVisibility(false);
    }
  }
}
