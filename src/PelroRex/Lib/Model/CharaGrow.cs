namespace PelroRex.Lib.Model {
    
    /**
     * 成長段階
     */
    public enum CharaGrow {
        /** 赤ちゃん */
        BABY = 1,

        /** 子ども */
        PUBETY = 2,

        /** こども・大人 */
        YOUTH = 3,

        /** ペット */
        FRIEND = 4
    }
}
