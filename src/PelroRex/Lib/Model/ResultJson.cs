using System;

namespace PelroRex.Lib.Model {
    
    /**
     * ホーム用Json
     */
    [Serializable]
    public struct ResultJson {
        /** 実行結果 */
        public int ResultCode;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
