using System.Collections.Generic;
using System;

namespace  PelroRex.Lib.Model {
    
    /**
     * ともだち検索用Json
     */
    [Serializable]
    public struct FriendSearchJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** 検索結果 */
        public List<ListItem> FriendSearchList;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;

        /**
         * ともだち検索アイテム
         */
        [Serializable]
        public struct ListItem {
            /** じしゅさん固有ID */
            public string user_code;
            /** uid */
            public string uid;
            /** ユーザーの種類コード 0-NPC, 1-他のFamilyユーザー, 2-認証ユーザー */
            public string user_kind;
            /** じしゅさん固有IDをおもちゃで表現 */
            public string toy_key;
            /** アバターデータ */
            public string avatar_data;
            /** キャラデータ */
            public string chara_data;
        }
    }
}
