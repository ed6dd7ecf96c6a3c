using System;

namespace PelroRex.Lib.Model {
    
    /**
     * おもちゃミックスで子供が生まれた時
     */
    [Serializable]
    public struct PassInResultJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
        /** おもちゃ情報 */
        public MixCharaData MixChara;

        /** おもちゃ情報 */
        [Serializable]
        public struct MixCharaData {
            /** 種類　1-auth, 2-mix */
            public int @base;
            /** 目アイテムID */
            public int eye;
            /** 髪アイテムID */
            public int head;
            /** 服アイテムID */
            public int body;
            /** 1色目 */
            public int pallet1;
            /** 2色目 */
            public int pallet2;
            /** 性別 0-男性, 1-女性, 2-歴女 */
            public int gender;
            /** アイテムバージョン */
            public int ver;
            /** ミックスキャラクタの名前 */
            public string chara_name;
            /** 登録ユーザー認証の認証パスワード */
            public string gp_passwd;
        }
    }
}
