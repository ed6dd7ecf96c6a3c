namespace PelroRex.Lib.Model {

    /**
     * まちアクション情報
     */
    public struct TownActionData {
        /** キャストID */
        public int castId;
        /** アクションID */
        public int actionId;
        /** データ */
        public object data;
    }
}
