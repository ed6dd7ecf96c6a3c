namespace PelroRex.Lib.Model {

	/**
	 * 呼び出しラベル
	 */
	public static class CallLabel {
        /** 初期化 */
        public const string GET_INIT = "GetInit";
        /** ホーム画面情報取得 */
        public const string GET_HOME_INFO = "GetHomeInfo";
        /** ともだち情報取得 */
        public const string GET_FRIEND_INFO = "GetFriendInfo";
        /** ともだち検索 */
        public const string SEARCH_FRIEND = "SearchFriend";
        /** ともだち申請 */
        public const string APPLY_FRIEND = "ApplyFriend";
        /** ともだち申請返信 */
        public const string REPLY_FRIEND = "ReplyFriend";
        /** ともだち削除 */
        public const string DELETE_FRIEND = "DeleteFriend";
        /** ミックス通知チェック */
        public const string CHECK_MIX_TIMER = "CheckMixTimer";
        /** Sprite取得 */
        public const string GET_SPRITE = "GetSprite";
        /** SpriteAtlas取得 */
        public const string GET_SPRITE_ATLAS = "GetSpriteAtlas";
        /** アバター情報取得 */
        public const string GET_AVATAR_INFO = "GetAvatarInfo";
        /** アバター素材取得 */
        public const string GET_AVATAR_RESOURCE = "GetAvatarResource";
        /** 音源取得 */
        public const string GET_AUDIO_CLIP = "GetAudioClip";
        /** Texture2D取得*/
        public const string GET_TEXTURE_2D = "GetTexture2D";
        /** TextAsset取得 */
        public const string GET_TEXT_ASSET = "GetTextAsset";
        /** まちの画面情報の取得 */
        public const string ENTER_TOWN = "EnterTown";
        /** まちの画面情報の破棄 */
        public const string EXIT_TOWN = "ExitTown";
        /** スタンプ設置要求 */
        public const string PUT_STAMP = "PutStamp";
        /** Userデータ取得 */
        public const string GET_USER = "GetUser";
        /** ぱーて部屋情報取得 */
        public const string GET_ROOM_INFO = "GetRoomInfo";
        /** 部屋情報取得 */
        public const string GET_ROOM_RESULT = "GetRoomResult";
        /** プロポーズ会場データ取得 */
        public const string GET_PROPOSE = "GetPropose";
        /** GPSぱずる情報取得 */
        public const string GET_GPS_RESULT = "GetGpsResult";
        /** ミニゲーム情報取得 */
        public const string GET_MINIGAME_INFO = "GetMinigameInfo";
        /** ミニゲーム結果取得 */
        public const string GET_MINIGAME_RESULT = "GetMinigameResult";
        /** プロフィール情報一覧 */
        public const string GET_PROFILES = "GetProfiles";
        /** プロフィール交換 */
        public const string EXCHANGE_PROFILE = "ExchangeProfile";
        /** プロフィール更新 */
        public const string UPDATE_PROFILE = "UpdateProfile";
        /** プロフィール削除 */
        public const string DELETE_PROFILE = "DeleteProfile";
        /** おもちゃKekkon */
        public const string BLE_KEKKON = "BLEKekkon";
        /** 実績情報取得 */
        public const string GET_ACHIEVES = "GetAchieves";
        /** おもちゃプレゼント*/
        public const string BLE_SEND_GIFT = "BLESendGift";
        /** おもちゃ通信開始*/
        public const string BLE_GET_TOY = "BLEGetToy";
        /** おもちゃ受入開始*/
        public const string BLE_GET_CHARA = "BLEGetChara";
        /** ぱーてのん処理 */
        public const string PASS_IN = "PassIn";
        /** ホーム帰宅 */
        public const string BLE_RETURN_TOY = "BLEReturnToy";
        /** DBリセット通知 */
        public const string RESET_TOY = "ResetToy";
        /** プレゼント情報取得 */
        public const string GET_PRESENTS = "GetPresents";
        /** パパママ相性情報保存 */
        public const string SET_PAPA_MAMA = "SetPapaMama";
        /** さいしょの文字を保存 */
		public const string SET_BPLACE = "SetBPlace";
        /** アバター情報保存 */
        public const string SET_AVATAR = "SetAvatar";
        /** アバター部分情報保存 */
        public const string SET_AVATAR_PARTS = "SetAvatarParts";
        /** 音量設定 */
        public const string SET_SOUND_VOLUME = "SetSoundVolume";
        /** トイ情報削除 */
        public const string DELETE_TOY = "DeleteToy";
        /** おしごと　ランダム登録　*/
        public const string SAVE_RANDOM_CHARA = "SaveRandomChara";
        /** まち画面表示条件 */
        public const string MOVE_TOWN = "MoveTown";
        /** プロフィールあいさつ表示 */
        public const string VIEW_TOWN_PROFILE = "ViewTownProfile";
    }
}
