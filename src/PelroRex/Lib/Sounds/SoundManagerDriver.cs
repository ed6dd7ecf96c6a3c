/*
 * Implements ISoundPlayer without playing any audio: each call only logs its name and id, so a
 * scene can satisfy the sound interface without clips or mixers.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace PelroRex.Lib.Sounds
{
    public class SoundManagerDriver : MonoBehaviour, ISoundPlayer
    {

        public void playSe(int id)
        {
            Debug.Log("SoundManager.playSe:" + id);
        }

        public void playJingle(int id)
        {
            Debug.Log("SoundManager.playJingle:" + id);
        }

        public void playBgm(int id, bool loop = true)
        {
            Debug.Log("SoundManager.playBgm:" + id);
        }

        public void stopBgm()
        {
            Debug.Log("SoundManager.stopBgm");
        }

    }


}
