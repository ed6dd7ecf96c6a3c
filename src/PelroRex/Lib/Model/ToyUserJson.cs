using System.Collections.Generic;
using System;

namespace PelroRex.Lib.Model {

    /**
     * おもちゃユーザー情報
     */
    [Serializable]
    public struct ToyUserJson {
        /** ランダム列1 */
        public int random1;
        /** ランダム列3 */
        public int random3;

        /** 本人の呼び名 */
        public string nickname;

        /** メインキャラ */
        public bool enabledChara1;

        /** メインキャラ */
        public bool enabledChara2;

        /** ペット表示フラグ */
        public bool enabledPet;

        /** メインキャラ */
        public CharaJson chara1;

        /** メインキャラ */
        public CharaJson chara2;

        /** ペットデータ */
        public PetJson pet;
        
        /// <summary>
        /// デスフラッグ
        /// </summary>
        public int death;

        /** 家系図情報 */
        public List<FamilyTreeJson> ftrees;

        /** バイナリデータ */
        public byte[] binData;

        /** おもちゃの固有キー */
        public string toyKey;
    }
}
