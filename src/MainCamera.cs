using UnityEngine;

public class MainCamera : MonoBehaviour
{
    float width = Screen.width;
    float height = Screen.height;

    void Awake()
    {
        Camera camera = this.GetComponent<Camera>();

        // Sorting along the Y axis draws sprites lower on screen in front of those higher up.
        camera.transparencySortMode = TransparencySortMode.CustomAxis;
        camera.transparencySortAxis = new Vector3(0.0f, 1.0f, 0.0f);

        // Both ratios come from Screen, so orthographicSize only changes if the screen size
        // differs between field initialisation and Awake.
        float screenRate = this.width / this.height;
        float windowRate = (float)Screen.width / (float)Screen.height;
        float rate = windowRate / screenRate;

        Camera cam = Camera.main;
        float fov = cam.orthographicSize;// 現在の表示サイズ

        float size = 1 / rate;


        cam.orthographicSize = fov * size;

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
