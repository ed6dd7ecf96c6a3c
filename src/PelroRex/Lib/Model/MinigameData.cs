namespace PelroRex.Lib.Model {
    
    /**
     * 参加しているゲーム情報
     */
    public struct MinigameData {
        /** ゲーム固有ID */
        public int mid;
        /** シーズン */
        public int seasonId;
        /** イベント */
        public int eventId;
    }
}
