using System;

namespace PelroRex.Lib.Model {
    
    /**
     * パーティに入室と管理Json
     */
    [Serializable]
    public struct PartyEntryJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** ゲスト数を取得する周期時間単位：秒 */
        public int WaitTime;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
