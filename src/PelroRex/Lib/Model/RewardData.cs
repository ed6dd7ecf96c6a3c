namespace PelroRex.Lib.Model {
    
    /**
     * 獲得したごほうび情報
     */
    public struct RewardData {
        /** 種別 gptの場合は2 */
        public int kind;
        /** クールポイント */
        public int gpt;
        /** アイテム獲得した際に情報 */
        public ItemData item;
    }
}
