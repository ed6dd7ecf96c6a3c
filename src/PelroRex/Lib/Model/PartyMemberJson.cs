using System;

namespace PelroRex.Lib.Model {
    
    /**
     * パーティー参加キャラ情報
     */
    [Serializable]
    public struct PartyMemberJson {
        /** パーティカテゴリID */
        public int party_id;
        /** 管理ID */
        public int party_uid;
        /** ユーザの種類 0-NPC 1-他のFamilyユーザー 2-オーナー */
        public int party_user_kind;
        /** ユーザの性別 0-MALE 1-FEMALE 2-UNKNOWN */
        public int party_gender;
        /** 双子情報 0-双子じゃない子 1-双子 */
        public int party_twins_flag;
        /** キャラ情報 */
        public string party_data;
        /** おもちゃ固有キー */
        public string party_toy_key;
    }
}
