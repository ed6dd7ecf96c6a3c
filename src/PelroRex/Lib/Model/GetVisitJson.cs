/*
 * Holds the response that carries toy characters for a visit: a result code and detail, a server
 * date string, and a nested block of character data strings.
 */
using System;

namespace PelroRex.Lib.Model {
    
    /**
     * おもちゃ対戦用キャラデータ取得Json
     */
    [Serializable]
    public struct GetVisitJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** おもちゃキャラ情報 */
        public UserCharaListData UserCharaList;
        /** サーバー日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;

        /// <summary>
        /// Uses the same slot layout as CharaInfoJson.UserCharaListJson, with three numbered toy
        /// data and key pairs. It has no mix toy key field, so mix data here comes without a key.
        /// </summary>
        [Serializable]
        public struct UserCharaListData {
            /** ゲストキャラデータ */
            public string GuestCharaData;
            
            /** BNIdキャラデータ */
            public string BnidCharaData;
            
            /** LINEキャラデータ */
            public string LineCharaData;

            /** ミックスキャラデータ */
            public string MixCharaData;

            /** おもちゃ1キャラデータ */
            public string Toy1CharaData;

            /** おもちゃ1固有キー */
            public string Toy1CharaToyKey;
            
            /** おもちゃ2キャラデータ */
            public string Toy2CharaData;

            /** おもちゃ2固有キー */
            public string Toy2CharaToyKey;
            
            /** おもちゃ3キャラデータ */
            public string Toy3CharaData;

            /** おもちゃ3固有キー */
            public string Toy3CharaToyKey;
        }
    }
}
