using System;

namespace PelroRex.Lib.Model {
    
    /**
     * ホーム用Json
     */
    [Serializable]
    public struct HomeJson {
        /** 実行結果 */
        public int ResultCode;
        /** 捜索フラグ */
        public int SearchFlag;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
