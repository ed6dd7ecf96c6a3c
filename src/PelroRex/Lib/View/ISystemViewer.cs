namespace PelroRex.Lib.View {

    /**
     * システムビューワインターフェイス
     */
    public interface ISystemViewer {

        /** エラーメッセージ画面表示 */
        void systemError(string code, string message);

        /** エラー終了画面表示 */
        void systemError(int api, int result, int detail);

        /** エラー終了画面表示 */
        void systemError(int api, int result);
    }
}
