/*
 * Holds the numeric codes shared with the game server: API numbers, result details for failed
 * calls, kinds of town events, and debug bit flags.
 */
namespace PelroRex.Lib.Net {

    /**
     * API番号（値 = 番号）
     */
    public enum ConnectCode {
        /// <summary>
        /// Each member's value is the number in its name, so casting to int yields the API number;
        /// the numbers are not contiguous.
        /// </summary>
        c11 = 11, c12 = 12, c13 = 13, c14 = 14, c15 = 15, c16 = 16, c17 = 17, c18 = 18,
        c20 = 20, c21 = 21, c23 = 23, c24 = 24, c25 = 25, c26 = 26, c27 = 27, c28 = 28,
        c30 = 30, c31 = 31, c36 = 36, c43 = 43, c44 = 44, c45 = 45, c46 = 46, c47 = 47
    }

    /**
     * API結果詳細
     */
    public enum ResultDetail {
        /** 未登録ユーザー */
        ERR_NO_REGISTER_USER = 101,
        /** 未登録ユーザー（キャラなし） */
        ERR_NO_REGISTER_USER3 = 103,
        /** ともだちではない */
        ERR_FRIEND = 201,
        /** ともだちがまちにいない */
        ERR_FRIEND2 = 202,
        /** ともだちのまちが満員 */
        ERR_FRIEND3 = 203
    }

    /**
     * まちの出来事（cast_kind）
     */
    public enum EventType {
        /** 入場 */
        ENTRANCE = 1,
        /** スタンプ */
        STAMP = 3,
        /** ともだちが来て帰った */
        EV_ARRLEAVE = 4,
        /** ともだちが来た */
        EV_ARRIVE = 5
    }

    /**
     * デバッグフラグ（ビット）
     */
    [System.Flags]
    public enum DebugFlag {
        /** まちのアセットをdebugにする */
        TOWNASSET = 1
    }
}
