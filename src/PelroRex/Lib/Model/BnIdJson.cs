/*
 * Serializable id-and-name pair for JSON mapping.
 */
using UnityEngine;
using System;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// TONEランクデータ
	/// </summary>
	[Serializable]
	public struct BnIdJson {
		public int id;
        public string name;
	}
}
