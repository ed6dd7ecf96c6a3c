namespace PelroRex.Lib.Model {
    
    /**
     * 薬箱アイテム
     */
    public struct ItemData {
        /** アイテムId */
        public int iid;
        /** 種別 */
        public int kind;
        /** タイトル */
        public string title;
        /** 説明文 */
        public string desc;
    }
}
