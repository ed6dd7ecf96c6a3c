using System.Collections.Generic;

namespace PelroRex.Lib.Model {
    
    /**
     * パーティルームデータ
     */
    public struct PartyData {
        /** パーティルームID */
        public int roomId;
        /** イベントID */
        public int eventId;
        /** 自分のプレイヤーインデックス */
        public int playerIndex;
        /** データ一覧 */
        public List<PartyMember> members; 
    }
}
