using System;

namespace PelroRex.Lib.Model {

    /// <summary>
    /// API送信用のパラメーターコードのテーブルデータ
    /// </summary>
    [Serializable]
    public struct SendParam {
        /** 実行時間 */
        public int c;
        /** ユーザID */
        public int u;
        /** じしゅさん固有ID */
        public string z;
        /** 認証トークン */
        public string v;
        /** タイムスタンプ */
        public long t;
        /** ユーザの場所で参照するGameObject */
        public int k;
        /** 日付 */
        public string d;
        /** Aパターン */
        public string a;
        /** じしゅさんに登録されているTOYの固有キー */
        public string i;
        /** ゲスト数 */
        public int o;
        /** 行動コード */
        public int b;
        /** 要求ID */
        public int n;
        /** 性別 0-MALE 1-FEMALE 2-UNKNOWN */
        public string w;
        /** メールアドレス  */
        public string m;
        /** パスワード */
        public string q;
        /** 表示数 */
        public int p;
        /** 未使用Param1 */
        public int g;
        /** 操作者Uid */
        public int e;
        /** 操作対象Uid */
        public int f;
        /** ＣＡＳＴキー */
        public int s;
    }
}
