/*
 * Holds a GPS puzzle outcome: a reward flag, the reward, and any achievements.
 */
namespace PelroRex.Lib.Model {
    
    public struct GPSResultData {
        /** ごほうびフラグ */
        public bool rewardFlag;
        /** ごほうび情報 */
        public RewardData reward;
        /** 達成情報 */
        public System.Collections.Generic.List<AchieveData> achieves; 
    }
}
