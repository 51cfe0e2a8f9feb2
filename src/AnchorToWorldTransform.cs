/*
 * Places this UI element at Start over the main camera's screen projection of worldTransform,
 * scaled into the parent canvas's reference units.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnchorToWorldTransform : MonoBehaviour
{
    [SerializeField]
    private Transform worldTransform;

    // Start is called before the first frame update
    void Start()
    {
        Camera cam = Camera.main;

        Debug.Log(Screen.width + "; " + Screen.height);

        Vector3 screenPos = cam.WorldToScreenPoint(worldTransform.position);
        screenPos.z = 0;
        RectTransform rt = transform.GetComponent<RectTransform>();

        RectTransform parentRT = rt.parent as RectTransform;
        CanvasScaler parentCanvasScaler = parentRT.GetComponent<CanvasScaler>();

        // A reference width of 1920 on a 960-pixel-wide screen gives 2, so a screen x of 480
        // becomes 960.
        float scaleFactor = (parentCanvasScaler.referenceResolution.x / Screen.width);

        rt.anchoredPosition = screenPos * scaleFactor;
    }
}
