using System;

namespace PelroRex.Lib.Model {
    
    /**
     * プロフィール情報
     */
    [Serializable]
    public struct ProfileJson {
        /** じしゅさん固有ID */
        public string ucode;
        /** 遊ぶ場所(ReferenceGameObject) ユーザーの場所 1-まち, 4-おもちゃ箱 */
        public int uplace;
        /** アバター情報 */
        public AvatarJson avatar;
    }
}
