using System;
using System.Collections.Generic;

namespace PelroRex.Lib.Model {
    /**
     * ともだち情報
     */
    public struct FriendData {
        /** 認証ユーザーリスト */
        public List<Friend> appfriends;
        /** おもちゃユーザーリスト */
        public List<Friend> toyfriends;
        /** 申請ユーザー一覧 */
        public List<ApplyUser> applys; 
        
        /** 達成実績リスト */
        public List<AchieveData> achieves;

        /** 申請しているユーザー */
        public struct ApplyUser {
            /** 申請管理ID */
            public int aid;
            /** ユーザー情報 */
            public User user;
            /** 申請日時 */
            public DateTime aDate;
        }
    }
}
