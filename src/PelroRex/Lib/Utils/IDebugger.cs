namespace PelroRex.Lib.Utils {
    
    /**
     * デバッカー
     */
    public interface IDebugger {
        /** ログ表示 */
        void PutLog(string message, bool eflag = true);
    }
}
