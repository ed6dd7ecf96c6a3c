// Stand-in for the unity-webview plug-in's WebViewObject: it fetches the page it is asked to load,
// so a run shows what was loaded. Nothing is drawn.
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);
    Callback callback;
    public string url { get; private set; }
    /// <summary>The text of the loaded page.</summary>
    public string text { get; private set; }

    public void Init(Callback cb, bool transparent = false, string ua = "")
    {
        callback = cb;
    }

    public void LoadURL(string url)
    {
        this.url = url;
        text = null;
        StartCoroutine(load(url));
    }

    IEnumerator load(string address)
    {
        using (UnityWebRequest www = UnityWebRequest.Get(address))
        {
            yield return www.SendWebRequest();
            text = www.error ?? www.downloadHandler.text;
            Debug.Log("WebViewObject loaded " + address + ": " + text);
        }
    }

    /// <summary>A message from the page (a link it calls the app with) reaches the callback.</summary>
    public void CallFromJS(string message)
    {
        if (callback != null) { callback(message); }
    }

    public void SetMargins(int left, int top, int right, int bottom) { }
    public void SetVisibility(bool v) { }
}
