using UnityEngine;

public class ChTouch : MonoBehaviour
{
    /// <summary>
    /// 初期位置
    /// </summary>
    private Vector3 defaultPos;

    // Use this for initialization
    private void Start()
    {
        defaultPos = transform.position;
    }

    // Update is called once per frame
    private void Update()
    {
        // Bobs between the start height and 0.2 above it, one up-down cycle every 0.8 s.
        transform.position = new Vector3(
            transform.position.x,
            defaultPos.y + Mathf.PingPong(Time.time / 2, 0.2f),
            transform.position.z
        );
    }
}
