using System.Collections.Generic;

namespace PelroRex.Lib.Model {
    
    /**
     * プレゼント情報
     */
    public struct PresentData {
        /** アイテムリスト */
        public List<ItemData> items;
        /** かちクールポイント */
        public int gpt;
    }
}
