namespace PelroRex.Lib.Model {

    /**
     * ユーザーの動作管理用コード
     */
    public enum UserType {
        /** ゲスト */
        GEST = 0,
        /** BNID */
        BNID = 1,
        /** LINE */
        LINE = 2,
        /** MIX */
        MIX = 3,
        /** MIX2 */
        MIX2 = 4
    }
}
