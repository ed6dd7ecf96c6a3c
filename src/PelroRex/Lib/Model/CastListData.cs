using System;

namespace  PelroRex.Lib.Model {
    /**
     * あそびのターンテーブル
     */
    [Serializable]
    public struct CastListData {
        /** ID */
        public int cast_id;
        /** 種別 */
        public int cast_kind;
        /** Uid */
        public int cast_uid;
        /** ユーザー種類 */
        public int cast_user_kind;
        /** Jsonデータ */
        public string cast_data;
        /** おもちゃ固有キー */
        public string cast_toy_key;
    }
}
