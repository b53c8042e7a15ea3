using UnityEngine;



/// <summary>
/// Turns the object to match the main camera's rotation; the camera is looked up lazily, so the
/// first frame without it does nothing.
/// </summary>
public class BillBoard : MonoBehaviour
{
    Camera camera;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (camera != null)
        {
            transform.rotation = camera.transform.rotation;
        }
        else
        {
            camera = Camera.main;
        }
    }
}
