/*
 * Plain value struct grouping a sticker's id, kind, title, active time window and reward.
 */
using UnityEngine;
using System;

namespace PelroRex.Lib.Model {
	/// <summary>
	/// ステッカー（実績）データ
	/// </summary>
	public struct AchieveData {
        public int aid;
        public int akind;
		public string atitle;
        public DateTime startTime;
        public DateTime endTime;
        public RewardData reward;
	}
}
