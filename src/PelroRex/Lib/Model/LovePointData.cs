namespace PelroRex.Lib.Model {

    /// <summary>
    /// ラブポイントの集計データ
    /// </summary>
    public struct LovePointData {
        /// <summary>
        /// ラブポイント種別
        /// </summary>
        public int mc;
        /// <summary>
        /// 登録ラブポイント数
        /// </summary>
        public int point;
    }
}
