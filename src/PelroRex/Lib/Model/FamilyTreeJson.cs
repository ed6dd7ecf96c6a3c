namespace PelroRex.Lib.Model {
    
    /**
     * 家系図データ
     */
    [System.Serializable]
    public struct FamilyTreeJson {
        /** 世代 */
        public int generation;
        /** 性別 1-MALE, 2-FEMALE, 3-UNKNOWN */
        public int sex;
        /** 死亡フラグ */
        public bool death;
        /** 結婚フラグ */
        public bool marriage;
        /** 双子フラグ */
        public bool twins;
        /** (祖父)認証タイプ 1-guest, 3-bnid, 4-line, 5-mix, 9-out */
        public int cid1;
        /** (祖母)認証タイプ 1-guest, 3-bnid, 4-line, 5-mix, 9-out */
        public int cid2;
        /** (子供)認証タイプ 1-guest, 3-bnid, 4-line, 5-mix, 9-out */
        public int cid3;
        /** 祖父キャラ情報 */
        public CharaJson chara1;
        /** 祖母キャラ情報 */
        public CharaJson chara2;
        /** 子供キャラ情報 */
        public CharaJson chara3;
    }
}
