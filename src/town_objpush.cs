/*
 * Handles presses on town objects. tamatikonpush grows Mask to 0.3 over 2.5 seconds, waits 1.2
 * seconds, then shrinks it to zero with an InExpo ease. The other two methods only log.
 */
using DG.Tweening;
using UnityEngine;

public class town_objpush : MonoBehaviour
{
    [SerializeField] public GameObject Mask;
    public void tamatikonpush()
    {
        Debug.Log("tamatikonpush");
        
        Vector3 _localScale = new Vector3(0.3f,0.3f,0.3f);
        this.Mask.transform.DOScale(_localScale, 2.5f).OnComplete(() =>
        {
            // Nested in OnComplete, so the shrink begins only after the grow has finished.
            this.Mask.transform.DOScale(Vector3.zero, 1.0f).SetDelay(1.2f).SetEase(Ease.InExpo).OnComplete(() =>
            {
                Debug.Log("openwindow");
            });
        });
        
    }

    public void chpush(int Number)
    {
        Debug.Log(this.transform.name + "#" + Number);
        Debug.Log("openwindow");
    }

    public void tmatikonmaskend()
    {
        Debug.Log("pushtamatikon");
    }
}
