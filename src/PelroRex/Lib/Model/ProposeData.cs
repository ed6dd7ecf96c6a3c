namespace PelroRex.Lib.Model {
    
    /**
     * プロポーズ
     */
    public struct ProposeData {
        /** プロポーズID */
        public int pId;
    }
}
