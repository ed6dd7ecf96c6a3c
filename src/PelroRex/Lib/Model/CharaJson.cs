using System.Collections.Generic;
using System;

namespace PelroRex.Lib.Model {
    
    /**
     * キャラ情報
     */
    [Serializable]
    public struct CharaJson {
        /** アイテムバージョン */
        public int version;
        /** 管理ID */
        public int id;
        /** ゲストはtrue */
        public bool gest;
        /** 種類 1=auth, 2=mix */
        public int kind;
        /** 性別 O=MALE,1=FEAMALE,2=LEMALE */
        public int sex;
        /** 成長段階 */
        public int grow;
        /** 年齢 */
        public int age;
        /** 女性的要素 */
        public string we;
        /** 男性的要素 */
        public string ws;
        /** 月 0-利用しない、1～12 */
        public int bm;
        /** 日 0-利用しない、1～31 */
        public int bd;
        /** geneパターン */
        public int gene;
        /** 双子アイテム所持フラグ */
        public bool twins;
        /** 名前 */
        public string name;
        /** パーツデータ */
        public List<int> parts;
        /** パレットデータ */
        public List<int> palettes;
        /** アクセサリー */
        public int accesory;
        /** パターン 0-表示なし, 1-表示あり */
        public int pver;
    }
}
