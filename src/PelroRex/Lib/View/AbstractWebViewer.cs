/*
 * Base for components that show a web page inside the app. view builds the full address from
 * ManagerObject's base URL plus the customer number. It hides the sample text, shows the web view
 * object, initialises its WebViewObject with a callback into the overridable getmessage, loads the
 * page and sets margins. The WebViewObject is looked up once and cached; hide only makes it
 * invisible.
 */
using UnityEngine;

namespace PelroRex.Lib.View
{
	/// <summary>
	/// アプリ内にwebviewを表示するクラスの抽象.
	/// </summary>
	public abstract class AbstractWebViewer : MonoBehaviour
	{

		/// <summary>
		/// カメラ.
		/// </summary>
		[SerializeField] private Camera maincamera;
		/// <summary>
		/// webview表示領域(webview要素の位置合わせ用).
		/// </summary>
		[SerializeField] private GameObject webviewRoot;

		/// <summary>
		/// サンプルテキスト(SDKapp).
		/// </summary>
		[SerializeField] private GameObject samletext;

		/// <summary>
		/// web表示オブジェクト(SDKapp).
		/// </summary>
		[SerializeField] private GameObject webview;

		/// <summary>
		/// webviewオブジェクト(SDKapp).
		/// </summary>
		protected WebViewObject webviewobject;

		protected AbstractWebViewer()
		{
		}

		/// <summary>
		/// The argument is a path relative to the base URL. For example, view("news") loads webUrl
		/// + "news?f=Android&amp;id=" + customerNo.
		/// </summary>
		protected void view (string url)
		{
			//アプリ内でwebページ表示

			url = ManagerObject.instance.webUrl + url + "?f=Android&id=" + ManagerObject.instance.app.customerNo;
			ManagerObject.PutLog("webview url:" + url, true);
			samletext.SetActive(false);
			webview.SetActive(true);

			RectTransform rt = webviewRoot.GetComponent<RectTransform>();

			Vector3[] v = new Vector3[4];
			rt.GetWorldCorners(v);
			Vector3 v0 = maincamera.WorldToScreenPoint(v[0]);
			Vector3 v2 = maincamera.WorldToScreenPoint(v[2]);
			int lTopX = (int)(v0.x);
			int lTopY = (int)(Screen.height - v2.y);
			int rBottomX = (int)(Screen.width - v2.x);
			int rBottomY = (int)(v0.y);
			if (webviewobject == null)
			{
				webviewobject = webview.GetComponent<WebViewObject>();
			}
			if (webviewobject != null)
			{
				// Init runs again on every call to view, and messages sent from the page are
				// passed to getmessage.
				webviewobject.Init(
					(string msg) =>
					{
						this.getmessage(msg);
					},
					false,
					string.Empty
				);

				webviewobject.LoadURL(url);

				//webviewのサイズ変更
				//仮想解像度にスケール変更してsetmarginに渡す
				float kx = Screen.width/2048f;//横スケール
				float ky = Screen.height/1024f;//縦スケール

				float marginLeft, marginTop, marginRight;
				marginLeft = (((Screen.width)-1152*ky)/2);
				marginTop = (((Screen.height)-662*ky)/2);
				marginRight = marginTop/8;//tだけ上下見切れさせて要素が真ん中になるようにするため

				// Example on a 2048x1024 screen: ky is 1, marginLeft is 448, marginTop is 181 and
				// the eighth is about 22.6. The margins passed are 448, 158, 448, 203, which
				// shifts the centred 1152x662 box up slightly.
				webviewobject.SetMargins(
					(int)(marginLeft),
					(int)(marginTop-marginRight),
					(int)(marginLeft),
					(int)(marginTop+marginRight));

				webviewobject.SetVisibility(true);
			}
		}

		/// <summary>
		/// urlスキーム用(SDKApp).
		/// </summary>
		/// <param name="message">Message.</param>
		protected virtual void getmessage(string message)
		{
			Debug.Log("Call from Web view : " + message);
		}

		/// <summary>
		/// フッタータブ移動時にwebviewが下に来てしまう不具合対応(SDKApp).
		/// </summary>
		protected void hide()
		{
			// Before view has found the WebViewObject, hide does nothing.
			if (webviewobject != null)
			{
				webviewobject.SetVisibility(false);
			}
		}
	}
}
