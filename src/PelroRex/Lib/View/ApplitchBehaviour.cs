/*
 * Shows one of several child objects chosen by a label. gotoAndPlay finds the label's position in
 * the fixed list (idle, walk, jump, guide). It activates the mcList entry at that index and
 * deactivates all the others.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PelroRex.Lib.View
{
	/// <summary>
	/// ラベルに応じてアニメーションの表示を切り替えるクラス.
	/// </summary>
	public class ApplitchBehaviour : MonoBehaviour
	{
		[SerializeField]
		GameObject[] mcList;

		List<string> labels;
		string mlabel;

		public ApplitchBehaviour()
		{
			var list = new List<string>();
			list.Add("idle");
			list.Add("walk");
			list.Add("jump");
			list.Add("guide");

			labels = list;
		}

		void Awake()
		{
			mlabel = null;
		}

		public string nowLabel
		{
			get
			{
				return mlabel;
			}
		}
		public void gotoAndPlay(string label)
		{
			// Repeating the current label changes nothing. An unknown label logs an error and
			// keeps the current display.
			if(mlabel == label)
				return;
			
			int index = labels.IndexOf(label);
			if(index < 0)
			{
				Debug.LogError("not found label", this);
				return;
			}
			mlabel = label;

			for(int i = 0; i < mcList.Length; ++i)
			{
				// mcList order must match labels; for example, "jump" shows entry 2.
				mcList[i].SetActive(i == index);
			}
		}

	}
}
