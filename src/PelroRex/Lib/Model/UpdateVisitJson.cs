using System;

namespace PelroRex.Lib.Model {
    
    /**
     * 編集用Json
     */
    [Serializable]
    public struct UpdateVisitJson {

        /** 実行結果 */
        public int ResultCode;
        /** 実行結果詳細 */
        public int ResultDetail;
        /** キャラデータ */
        public string CharaData;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
