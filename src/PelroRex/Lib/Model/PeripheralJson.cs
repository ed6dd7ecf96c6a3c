namespace PelroRex.Lib.Model {
    
    /**
     * 接続情報
     */
    public struct PeripheralJson {
        /** 固有ID */
        public string uuid;
        /** 名称 */
        public string title;
    }
}
