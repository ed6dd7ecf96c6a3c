/*
 * Switches a web-view screen between news, bbs and help modes: enabling hides every title, button
 * and the web view, then init shows one title and button for the label and passes an HTML name to
 * view.
 */
using UnityEngine;
using PelroRex.Lib.View;

namespace PelroRex.Home{
	public class View1 : AbstractWebViewer {

		[SerializeField]protected GameObject[] titles;
		[SerializeField]protected GameObject[] buttons;

		public View1(){
		}

		void OnEnable(){
			foreach(var v in titles){	v.SetActive(false);	}
			foreach(var v in buttons){	v.SetActive(false);	}
            if (webviewobject != null) webviewobject.SetVisibility(false);
        }

		/// <summary>
		/// A label of "news" with filename "a" opens "a.html", while "help" ignores filename; any
		/// other label leaves nextHtml empty and shows nothing.
		/// </summary>
		public void init(string label,string filename){
			var nextHtml = string.Empty;
			if(label=="news"){
				titles[0].SetActive(true);
				buttons[1].SetActive(true);
				nextHtml = filename + ".html";

			}else if(label=="bbs"){
				titles[1].SetActive(true);
				buttons[1].SetActive(true);
				nextHtml = filename + ".html";
			}else if(label=="help"){
				titles[2].SetActive(true);
				buttons[0].SetActive(true);
				nextHtml = "howto_home.html";
			}
			view (nextHtml);
		}

		//非表示の時に記事を非表示
		void OnDisable(){
			hide ();
		}
	}
}
