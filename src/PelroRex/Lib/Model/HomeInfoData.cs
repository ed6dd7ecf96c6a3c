namespace PelroRex.Lib.Model {
    
    /**
     * ホーム画面情報
     */
    public struct HomeInfoData {
        /** まちの画面お知らせ */
        public string infoHtml;
        /** まちの画面期間限定イベント */
        public string eventInfoHtml;
    }
}
