using UnityEngine;

public class UVScrolling : MonoBehaviour
{
    public float y_speed;
    public float x_speed;
    private Vector2 offset;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        offset.x += Time.deltaTime * x_speed;
        offset.y += Time.deltaTime * y_speed;

        offset.x = offset.x - Mathf.Floor(offset.x);
        offset.y = offset.y - Mathf.Floor(offset.y);

        renderer.material.SetTextureOffset("_MainTex", offset);
    }
}
