using UnityEngine;
using UnityEngine.UI;

public class Notification : MonoBehaviour
{
    bool openflag;
    public float x, y,max_x;
    public GameObject window,textobj;
    RectTransform rectTransform;
    public Sprite _on, _off;
    public Image img;
    // Use this for initialization
    void Start()
    {
        rectTransform = window.GetComponent<RectTransform>();
        y = rectTransform.sizeDelta.y;
        // max_x is the width set in the scene. The window then starts at 0 width.
        max_x = rectTransform.sizeDelta.x;
        x = 2;
        rectTransform.sizeDelta = new Vector2(0, y);
        Debug.Log(max_x);
        textobj.SetActive(false);
        img.sprite = _off;
        windowopen();
    }

    /// <summary>
    /// Restarts the opening from a width of 2 with the text hidden and switches the icon on.
    /// </summary>
    public void windowopen(){
        x = 2;
        rectTransform.sizeDelta = new Vector2(0, y);
        textobj.SetActive(false);
        img.sprite = _on;
        openflag = true;
    }
    // Update is called once per frame
    void Update()
    {
        if(openflag)
        {
            // The width doubles each frame: 4, 8, 16, and so on up to max_x. After that the text
            // appears.
            if(max_x>x)
            {
                x = Mathf.Min(x * 2, max_x);
                rectTransform.sizeDelta = new Vector2(x, y);
            }else
            {
                textobj.SetActive(true);
                openflag = false;
            }
        }
    }
}
