using System.Collections.Generic;

namespace PelroRex.Lib.Model {

    /**
     * じしゅさんの表示時に使用
     */
    public class User {
        /// <summary>
        /// じしゅさんIDのGUI表示用
        /// </summary>
        public string GuiCode {
            // Formats the seven-character code for display as three characters, a hyphen, then
            // four, e.g. "1234567" becomes "123-4567".
            get {
                // A null ucode throws on Length here, so ucode must be set before this is read.
                string code = ucode;
                // Codes of any other length are returned unchanged, so only seven-character codes
                // get the hyphen.
                if (code.Length != 7) {
                    return code;
                }
                return code.Insert(3, "-");
            }
        }
        
        /** 管理ID */
        public int uid;

        /// <summary>
        /// じしゅさん固有ID
        /// </summary>
        public string ucode;

         /** じしゅさんの種類 UserKind.NPC(0) = ENPC, 1=他じしゅさん, 2=じぶん */
        public int ukind;

        /** ユーザーの動作管理用コード UserType.GEST(0) = ゲスト, 1 = BNID, 2 = LINE, 3 = MIX, 4 = MIX2 */
        public int utype;

        /** 本人の呼び名 */
        public string uname;

        /** ユーザーの場所 1-ゲーム以外（たまぞう）, 2-リド, 3-しみゅLand */
        public int uplace;

        /** アバター情報を扱うwrap Class */
        public Avatar avatar;

        /** メインキャラ */
        public Chara chara1;

        /** メインキャラ */
        public Chara chara2;

        /** ペット */
        public Pet pet;

        /** 二人のこどもキャラ */
        public List<Chara> mycharas;

        /** 家系図情報 */
        public ToyUserJson? toyuser;

        /** bnid情報 */
        public BnIdJson? bnid;

        /** おもちゃの固有キー */
        public string toyKey ;
    }
}
