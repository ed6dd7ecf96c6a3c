namespace PelroRex.Lib.Model {
    
    /**
     * 結果情報
     */
    public struct MinigameResultData {
        /** ゲーム情報 */
        public int mid;
        /** 達成ステージ数 */
        public int clearNum;
        /** ごほうびフラグ */
        public bool rewardFlag;
        /** ごほうび情報 */
        public RewardData reward;
        /** 達成情報 */
        public System.Collections.Generic.List<AchieveData> achieves; 
    }
}
