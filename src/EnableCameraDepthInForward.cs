using UnityEngine;

[RequireComponent(typeof(Camera))]   
public class EnableCameraDepthInForward : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Set();
    }

    void Set()
    {
        // Only sets depth when no mode is set, so an existing mode is kept.
        if(GetComponent<Camera>().depthTextureMode == DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
