namespace  PelroRex.Lib.Model {
    
    /**
    * 町チェックで使用したJSON
    */
    public struct TownCheckApiJson {
        /** 実行結果 */
        public int ResultCode;
        /** 公園用アセットバージョン */
        public string ParkAsset;
        /** パーティ用アセットバージョン */
        public string PartyAsset;
        /** ゲーム用アセットバージョン */
        public string GameAsset;
        /** 月次イベントアセットバージョン */
        public string EventMonthlyId;
        /** コラボイベントアセットバージョン */
        public string EventCollabAsset;
        /** ゲームイベントアセットバージョン */
        public string EventGameId;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
