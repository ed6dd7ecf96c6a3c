/*
 * Opens two curtain objects by bringing their x scales toward zero from opposite signs. The step
 * grows by 0.02 every frame, so the opening speeds up.
 */
using UnityEngine;

public class Guest : MonoBehaviour
{
    public GameObject caren_r, caren_l;

    bool c_open;
    float speed = 0.01f;

    // Use this for initialization
    void Start()
    {
        c_open = true;
        speed = 0.01f;
    }

    // Update is called once per frame
    void Update()
    {
        
        if(c_open){
            speed += 0.02f;
            // The right curtain has a negative x scale and is only moved while it is at or below
            // -0.3. The check comes before the step, so the last step can carry it past -0.3.
            if(caren_r.transform.localScale.x <= -0.3f){
                caren_r.transform.localScale = new Vector2(caren_r.transform.localScale.x + speed,caren_r.transform.localScale.y);
            }
            if(caren_l.transform.localScale.x >= 0.3f){
                caren_l.transform.localScale = new Vector2(caren_l.transform.localScale.x - speed,caren_l.transform.localScale.y);
            }
        }
    }
}
