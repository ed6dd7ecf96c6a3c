using UnityEngine;
using DG.Tweening;

/// <summary>
/// The show's endings: a couple made (seikou) is announced for a while; when every confession is
/// over (sippai) the closing is shown and the show ends.
/// </summary>
public class Evend : MonoBehaviour {
    public GameObject couple;
    public GameObject closing;
    public float showTime = 3f;

    public void seikou(){
        Debug.Log("evend:seikou");
        couple.SetActive(true);
        DOVirtual.DelayedCall(showTime, () => couple.SetActive(false));
    }
    public void sippai(){
        Debug.Log("evend:sippai");
        closing.SetActive(true);
    }
}
