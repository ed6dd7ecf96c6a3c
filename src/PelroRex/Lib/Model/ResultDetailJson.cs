using System;

namespace PelroRex.Lib.Model {
    
    /**
     * ホーム用Json
     */
    [Serializable]
    public struct ResultDetailJson {
        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
