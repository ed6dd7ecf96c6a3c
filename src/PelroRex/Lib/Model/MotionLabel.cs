/*
 * Names avatar motions as string constants, so callers pass these labels instead of literal
 * strings. The values are lowercase motion names, some in numbered series such as glad1 to glad3
 * and shy1 to shy4.
 */
namespace PelroRex.Lib.Model {

	/**
	 * アバターモーションラベル
	 */
	public static class MotionLabel {
        /** アイドル */
        public const string IDLE ="idle";
        /** 歩く */
        public const string WALK ="walk";
        /** 勝利 */
        public const string GLAD1 = "glad1";
        /** 結婚 */
        public const string GLAD2 ="glad2";
        /** 拍手 */
        public const string GLAD3 ="glad3";

        /** 照れ顔 */
        public const string SHY1="shy1";
        /** プロポーズ return抽選するときの顔 */
        public const string SHY2 ="shy2";
        /// <summary>
        /// SHY3 and SHY4 have no description. They continue the shy series after SHY1 and SHY2, and
        /// their values follow the same pattern.
        /// </summary>
        public const string SHY3 ="shy3";
        public const string SHY4 ="shy4";
        /** 怒り */
        public const string ANGER ="anger";
        /** 悲しいシーン */
        public const string SHOCK ="shock";
        /** プロポーズ終了時 */
        public const string CRY ="cry";
        /** ちゅっ顔 */
        public const string KISS ="kiss";
        /** 座る*/
        public const string SIT ="sit";
        /** 着席 走る */
        public const string SIT2 ="sit2";
	}
}
