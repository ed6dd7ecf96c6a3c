namespace PelroRex.Lib.View {

    /**
     * 画面管理ビュワーのインターフェイス
     */
    public interface IViewer {

        /** カレント画面指定 */
        void change(string label, params object[] parameter);

        /** 画面追加 */
        void add(string label, params object[] parameter);

        /** 指定画面削除 */
        void delete(string label);

        /** １つを戻す */
        void back();

        /** リブート */
        void reboot();

        /** 戻る画面ラベル取得 */
        string GetBackLabel();
    }
}
