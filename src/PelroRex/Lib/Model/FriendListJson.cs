using System;

namespace PelroRex.Lib.Model {
    
    /**
     * じしゅさん一覧
     */
    [Serializable]
    public struct FriendListJson {
        /** ユーザー */
        public UserJson[] friends;
    }
}
