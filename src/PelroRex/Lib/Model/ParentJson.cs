using System;

namespace PelroRex.Lib.Model {
    
    /**
     *帰宅時に渡すJson
     */
    [Serializable]
    public struct ParentJson {
        /** 実行結果 */
        public int ResultCode;
        /** 諸理由排除フラグ */
        public int ParentExcluded;
        /** 捜索フラグ */
        public int ParentSearch;
        /** スタンプフラグ */
        public int ParentStamp;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
