using UnityEngine;

public class Settings : MonoBehaviour
{
    /// <summary>
    /// Only holds the value. This class never applies it.
    /// </summary>
    public int maxFps = 100;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
