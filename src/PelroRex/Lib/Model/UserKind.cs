namespace PelroRex.Lib.Model {

    /**
     * じしゅさんの種類
     */
    public enum UserKind {
        /** NPC */
        NPC = 0,
        /** 他じしゅさん */
        ANOTHER = 1,
        /** じぶん */
        MYSELF = 2,
        /** 本拠地（おもちゃ本体） */
        BASE = 3
    }
}
