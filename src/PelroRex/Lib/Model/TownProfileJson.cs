using System;

namespace PelroRex.Lib.Model {
    
    /**
    * 町＞プロフィールアイテムが紐づいている人を押した時
    */
    [Serializable]
    public struct TownProfileJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** ユーザID */
        public int UserID;
        /** userKind */
        public int UserKind;
        /** おもちゃの固有ID（userKindが２の場合） */
        public string UserToyKey;
        /** じしゅさん固有ID */
        public string UserCode;
        /** キャラデータ */
        public string CharaData;
        /** キャラ&おもちゃ固有ひもづけ */
        public string CharaToyKey;
        /** プロフィールアバターデータ */
        public string ProfileAvatarData;
        /** プロフィール用あいさつ文言コード */
        public string ProfileAddressCode;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
