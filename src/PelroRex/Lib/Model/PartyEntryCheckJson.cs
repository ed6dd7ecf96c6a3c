using System;

namespace PelroRex.Lib.Model {
    
    /**
    * パーティ入室に使用したApiから取得できる
    */
    [Serializable]
    public struct PartyEntryCheckJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** 入室している全プレイヤー情報 */
        public PartyMemberJson[] PartyMemberList;
        /** ゲスト数を取得する周期時間単位：秒 */
        public int WaitTime;
        /** サーバ時間 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
