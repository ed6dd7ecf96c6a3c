namespace PelroRex.Lib.Model {

    /**
     * シーンラベル
     */
    public static class SceneLabel {
        /** タイトル */
        public const string TITLE = "Title";
        /** ホーム */
        public const string HOME = "Home";
        /** 町 */
        public const string TOWN = "Town";
        /** マチコン */
        public const string MACHI_CON = "MachiCon";
        /** 物語の街 */
        public const string PROPOSE = "Propose";
        /** 結婚 */
        public const string MARRIAGE = "Marriage";
        /** 結婚記念日 */
        public const string MARRIAGE_DATE = "MarriageDate";
        /** 設定 */
        public const string SETTING = "Setting";
        /** プロフィール */
        public const string PROFILE = "Profile";
        /** まちでのプロフィール */
        public const string PROFILE_TOWN = "Profile_town";
        /** ての平パーティー */
        public const string PROFILE_EXCHANGE = "Profile_exchange";
        /** てのみパーティー */
        public const string MINIGAME1 = "Minigame1";
        /** のぞいたらパーティー */
        public const string MINIGAME2 = "Minigame2";
        /** 達成記録 */
        public const string ACHIEVES = "Achieves";
        /** 達成記録1件 */
        public const string ACHIEVE_CLEAR = "AchieveClear";
        /** ともだち */
        public const string FRIENDS = "Friends";
        /** 近くにいるじしゅさん */
        public const string DISCOVER = "Discover";
        /** やくばこ */
        public const string ITEMBOX = "ItemBox";
        /** ぱぱとままとの相性 */
        public const string PAPA_MAMA = "PapaMama";
    }
}
