using System;

namespace  PelroRex.Lib.Model {
    
    /**
     * 町画面情報
     */
    [Serializable]
    public struct TownJson {
        /** 実行結果 */
        public int ResultCode;
        /** あそびのターンテーブル */
        public CastListData[] CastList;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
