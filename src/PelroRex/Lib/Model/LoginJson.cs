using System;

namespace PelroRex.Lib.Model {

    /**
     * 初期情報Json
     */
    [Serializable]
    public struct LoginJson {
        /** 実行結果 */
        public int ResultCode;
        /** ユーザID */
        public int UserId;
        /** ユーザー種類 */
        public int UserKind;
        /** アプリケーションコード */
        public string AppCode;
        /** アプリケーションバージョン */
        public string AppVersion;
        /** 利用規約のバージョン */
        public int TermsCount;
        /** アセットバージョン 1-Config.prefix */
        public string AssetVersion;
        /** ログインコード */
        public string LoginCode;
        /** ホーム画面のお知らせ */
        public string InfoHtml;
        /** ホーム画面のイベント情報 */
        public string EventInfoHtml;
        /** サーバ日時 */
        public string ServerDate;
        /** 実行時間 */
        public int c;
    }
}
