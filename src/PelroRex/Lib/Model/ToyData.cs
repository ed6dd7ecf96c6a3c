namespace PelroRex.Lib.Model {
    
    /**
     * おもちゃ用データ
     */
    [System.Serializable]
    public struct ToyData {
        /** 管理ID */
        public int id;
        /** 固有ID */
        public string uuid;
        /** 名称 */
        public string title;
    }
}
