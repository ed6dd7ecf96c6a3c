using UnityEngine;

/// <summary>
/// The stage curtain of the party show: it goes up when the show starts and for each phase, and
/// comes down when a phase ends.
/// </summary>
public class Curtain : MonoBehaviour {
    public GameObject curtain;

    public void gamestart(){
        Debug.Log("curtain:gamestart");
        curtain.SetActive(false);
    }
    public void fasestart(int i){
        Debug.Log("curtain:fasestart " + i);
        curtain.SetActive(false);
    }
    public void faseend(int i){
        Debug.Log("curtain:faseend " + i);
        curtain.SetActive(true);
    }
}
