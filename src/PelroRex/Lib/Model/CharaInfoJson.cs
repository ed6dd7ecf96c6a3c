/*
 * Holds a character-list response: a result code and detail, a server date string, and a nested
 * block of character data. Every character entry in the nested block is an unparsed string, so
 * each one must be parsed by whatever reads it.
 */
using System;

namespace PelroRex.Lib.Model {
    
    /**
     * キャラの保存用Json
     */
    [Serializable]
    public struct CharaInfoJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** キャラクタ情報 */
        public UserCharaListJson UserCharaList;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;

        /// <summary>
        /// Toy slots pair by number: Toy1CharaData goes with Toy1CharaToyKey, and so on up to 3.
        /// The mix entry also has its own toy key.
        /// </summary>
        [Serializable]
        public struct UserCharaListJson {
            /** ゲストキャラデータ */
            public string GuestCharaData;
            
            /** BNユーザキャラ情報 */
            public string BnidCharaData;
            
            /** LINEユーザキャラ情報 */
            public string LineCharaData;

            /** ミックスキャラ情報 */
            public string MixCharaData;

            /** おもちゃミックス情報 */
            public string MixCharaToyKey;

            /* おもちゃ1キャラデータ */
            public string Toy1CharaData;

            /* おもちゃ1ユーザキー */
            public string Toy1CharaToyKey;

            /* おもちゃ2キャラデータ */
            public string Toy2CharaData;

            /* おもちゃ2ユーザキー */
            public string Toy2CharaToyKey;

            /* おもちゃ3キャラデータ */
            public string Toy3CharaData;

            /* おもちゃ3ユーザキー */
            public string Toy3CharaToyKey;
        }
    }
}
