using System.Collections.Generic;
using System;

namespace PelroRex.Lib.Model {
    
    /**
     * パーティ参加者情報
     */
    [Serializable]
    public struct PartyJson {
        /** パーティルームID */
        public int roomId;
        /** イベントID*/
        public int eventId;
        /** プレイヤー情報 */
        public List<PartyMember> members;

        /** パーティ参加者情報 */
        public struct PartyMember {
            /** Codeが入っていない */
            public UserJson user;
            /** じぶんはそこか */
            public int index;
        }
    }
}
