using System;
using System.Collections.Generic;

namespace PelroRex.Lib.Model {
    
    /**
     * ペット情報
     */
    [Serializable]
    public struct PetJson {
        /** 個体ID 0=no-data */
        public int id;
        /** キャラ名 */
        public string name;
        /** パーツリスト */
        public List<int> parts;
        /** パレットリスト */
        public List<int> palettes;
    }
}
