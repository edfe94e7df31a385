/*
 * Switches the attached camera to render a depth texture on start, but leaves any mode already set
 * alone.
 */
using UnityEngine;
[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward:MonoBehaviour
{

    void Start()
    {
        Set();
    }
    void Set()
    {
        if (GetComponent<Camera>().depthTextureMode==DepthTextureMode.None)
        {
            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;
        }
    }
}
