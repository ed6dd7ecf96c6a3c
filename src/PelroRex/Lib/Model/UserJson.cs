using System.Collections.Generic;
using System;

namespace PelroRex.Lib.Model {
    
    /**
     * じしゅさん登録（get）
     */
    [Serializable]
    public struct UserJson {
        /** 管理ID */
        public int uid;
        /** じしゅさん固有ID */
        public string ucode;
        /** ユーザーの動作管理用コード */
        /** UserType.GEST(0) = ゲスト, 1 = BNID, 2 = LINE, 3 = MIX, 4 = MIX2 */
        public int utype;
        /** じしゅさんの種類  UserKind.NPC(0) = ENPC, 1=他じしゅさん, 2=じぶん */
        public int ukind;
        /** 本人の呼び名 */
        public string uname;
        /** ユーザーの場所 1-ゲーム以外（たまぞう）, 2-リド, 3-しみゅLand */
        public int uplace;
        /** ユーザのアバター情報 */
        public AvatarJson avatar;
        /** キャラ情報 */
        public List<CharaJson> calbums;
        /** おもちゃでつくったユーザー情報 */
        public ToyUserJson toyuser;
        /** bnid情報 */
        public BnIdJson bnid;
    }
}
