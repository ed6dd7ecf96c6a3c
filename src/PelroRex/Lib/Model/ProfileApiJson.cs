using System;

namespace  PelroRex.Lib.Model {
    
    /**
     * プロフィール用Json
     */
    [Serializable]
    public struct ProfileApiJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** じしゅさん固有ID */
        public string UserCode;
        /** キャラデータ */
        public string CharaData;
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
