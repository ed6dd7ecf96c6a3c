/*
 * Static lookup tables for ten slots, filled in Start and shared by every instance because the
 * fields are static. Index i of username, tmgcname, address, objfilname, objfilname_p, osumesu and
 * futago all describe the same slot. usercount, chnumber and the 30-entry playerflag stay at zero
 * here, and the public methods do nothing. Until some instance's Start has run, the string arrays
 * hold only nulls.
 */
using UnityEngine;

namespace PelroRex.Town {
    public class Uicont : MonoBehaviour {
        public static bool bluetoothflag = false;
        public static string[] username = new string[10];
        public static string[] tmgcname = new string[10];
        public static string[] address = new string[10];
        public static int[] usercount = new int[10];
        public static string[] objfilname = new string[10];
        public static string[] objfilname_p = new string[10];
        public static int[] playerflag = new int[30];
        public static int[] chnumber = new int[10];
        public static int[] osumesu = new int[10];
        public static int[] futago = new int[10];

        public int accesscount;
        public GameObject enset;
        public GameObject enset_p;

        /// <summary>
        /// Each Start writes the same static values again, so extra instances repeat the work
        /// without changing the result.
        /// </summary>
        void Start() {
            username[0] = "プレイヤー1";
            username[1] = "プレイヤー2";
            username[2] = "プレイヤー3";
            username[3] = "プレイヤー4";
            username[4] = "プレイヤー5";
            username[5] = "プレイヤー6";
            username[6] = "プレイヤー7";
            username[7] = "プレイヤー8";
            username[8] = "プレイヤー9";
            username[9] = "プレイヤー10";

            tmgcname[0] = "みみっち";
            tmgcname[1] = "まおっち";
            tmgcname[2] = "あいかっち";
            tmgcname[3] = "みおっち";
            tmgcname[4] = "まめめっち";
            tmgcname[5] = "ももいろっち";
            tmgcname[6] = "にんじゃっち";
            tmgcname[7] = "きらっち";
            tmgcname[8] = "たまごっち9";
            tmgcname[9] = "たまごっち10";

            address[0] = "東京都";
            address[1] = "千葉県";
            address[2] = "沖縄県";
            address[3] = "鳥取県";
            address[4] = "奈良県";
            address[5] = "新潟県";
            address[6] = "青森県";
            address[7] = "北海道";
            address[8] = "岐阜県";
            address[9] = "神奈川県";

            objfilname[0] = "c1_1";
            objfilname[1] = "c2";
            objfilname[2] = "c3";
            objfilname[3] = "c4_1";
            objfilname[4] = "c5";
            objfilname[5] = "c6";
            objfilname[6] = "c7";
            objfilname[7] = "c8";
            objfilname[8] = "c9";
            objfilname[9] = "c10_1";

            // Slots 0, 1, 3, 7 and 8 share the value c1_2, while every other slot has a value of
            // its own.
            objfilname_p[0] = "c1_2";
            objfilname_p[1] = "c1_2";
            objfilname_p[2] = "c3_2";
            objfilname_p[3] = "c1_2";
            objfilname_p[4] = "c5_2";
            objfilname_p[5] = "c6_2";
            objfilname_p[6] = "c7_2";
            objfilname_p[7] = "c1_2";
            objfilname_p[8] = "c1_2";
            objfilname_p[9] = "c10_2";


            // Slots 0 to 4 hold 1 and slots 5 to 9 hold 0.
            osumesu[0] = 1;
            osumesu[1] = 1;
            osumesu[2] = 1;
            osumesu[3] = 1;
            osumesu[4] = 1;
            osumesu[5] = 0;
            osumesu[6] = 0;
            osumesu[7] = 0;
            osumesu[8] = 0;
            osumesu[9] = 0;


            // Holds 1 at slots 2, 4, 6 and 9 and 0 everywhere else.
            futago[0] = 0;
            futago[1] = 0;
            futago[2] = 1;
            futago[3] = 0;
            futago[4] = 1;
            futago[5] = 0;
            futago[6] = 1;
            futago[7] = 0;
            futago[8] = 0;
            futago[9] = 1;
        }

        void Update() {
        }

        public void blesetting() {
        }

        public void toppush() {
        }

        public void butpush() {
            if(bluetoothflag) {
            }
        }

        public void homepush() {
        }
    }
}
