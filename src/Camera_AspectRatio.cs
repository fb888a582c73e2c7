/*
 * Resizes the camera viewport once at Start so the picture keeps a centred 16:9 shape, with bars
 * on the sides or on the top and bottom.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Camera_AspectRatio : MonoBehaviour
{
    void Start()
    {
        float targetaspect = 16f/ 9f;
        
        float windowaspect = (float)Screen.width/ (float)Screen.height;
        
        float scaleheight = windowaspect/ targetaspect;
        
        Camera camera = GetComponent<Camera>();
        
        Rect rect = camera.rect;
        
        // A 4:3 window gives 1.333 / 1.778 = 0.75, so the height becomes 0.75 and y becomes 0.125,
        // which leaves bars above and below. Wider windows shrink the width instead.
        if (scaleheight < 1.0f)  {
            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f- scaleheight)/ 2.0f;
        }
        else {
            float scalewidth = 1.0f/ scaleheight;
            
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f- scalewidth)/ 2.0f;
            rect.y = 0;
        }
        
        camera.rect = rect;
    }
}
