/*
 * A serializable record of one town stamp: its id, its remaining seconds, and its area.
 */
namespace PelroRex.Lib.Model {

    [System.Serializable]
    public struct StampData {
        /** スタンプId */
        public int sId;
        /** 残り時間単位秒 */
        public int time;
        /** エリア */
        public int area;
    }
}
