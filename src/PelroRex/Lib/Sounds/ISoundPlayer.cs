namespace PelroRex.Lib.Sounds {

    /** 
     * サウンドプレイヤーインターフェイス 
     */
    public interface ISoundPlayer {

        /** サウンド(Se) */
        void playSe(int id);

        /** ジングル(Se) */
        void playJingle(int id);

        /** サウンド(Bgm) */
        void playBgm(int id, bool loop = true);

        /** 停止 */
        void stopBgm();
    }
}
