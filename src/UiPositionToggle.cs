/*
 * Slides a UI element between its starting anchored position and that position plus offset. Each
 * frame alpha moves toward the current direction and is clamped to 0..1, and Toggle or Set only
 * flips that direction. The direction starts at -1, so the element rests at its start until it is
 * turned on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiPositionToggle : MonoBehaviour
{
    [SerializeField]
    private float duration = 0.5f;
    [SerializeField]
    private RectTransform elementTransform;
    [SerializeField]
    private Vector2 offset;

    private Vector2 startPosition;

    float direction = -1f;
    float alpha = 0;

    protected virtual void Start()
    {
        startPosition = elementTransform.anchoredPosition;
    }
    
    protected virtual void Update()
    {
        // With a duration of 0.5 and a frame of 0.016 s, alpha changes by 0.032 per frame, so a
        // full slide takes 0.5 s. Reversing mid-slide continues from the current alpha.
        alpha += direction * (Time.deltaTime / duration);
        alpha = Mathf.Clamp01(alpha);

        elementTransform.anchoredPosition = Vector3.Lerp(startPosition, startPosition + offset, alpha);
    }

    public void Toggle()
    {
        direction *= -1f;
    }

    public void Set(bool on)
    {
        direction = on ? 1f : -1f;
    }
}
