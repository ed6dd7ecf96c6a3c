using UnityEngine;

public class MainCamera : MonoBehaviour
{
    // The screen the scene is laid out for (the town's UIcamera has the same 1334:750 aspect).
    float width = 1334;
    float height = 750;

    void Awake()
    {
        Camera camera = this.GetComponent<Camera>();

        // Sorting along the Y axis draws sprites lower on screen in front of those higher up.
        camera.transparencySortMode = TransparencySortMode.CustomAxis;
        camera.transparencySortAxis = new Vector3(0.0f, 1.0f, 0.0f);

        // A screen narrower than the layout's aspect gets a larger orthographicSize, so the
        // scene's width stays in view.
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
