using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A two-finger pinch scales the canvas between 1x and 2x; scrolling is turned off during a pinch
/// and back on with one finger.
/// </summary>
public class SimpleZoom : MonoBehaviour
{
    public RectTransform canvas;
    public ScrollRect Rect;

    /// <summary>
    /// This field is not used; the speed comes from the canvas size instead.
    /// </summary>
    public float zoomSpeed = 0.00001f;

    // Update is called once per frame
    void Update()
    {
     
        if (Input.touchCount == 2)
        {

            Rect.horizontal = false;
            Rect.vertical = false;
            // store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // Dividing by the canvas diagonal turns pixels into scale, so pinching apart by one
            // full diagonal adds 1 to the scale.
            deltaMagnitudeDiff /= canvas.rect.size.magnitude;

            Vector3 scale = canvas.transform.localScale;
            scale.x -= deltaMagnitudeDiff;
            // The scale is kept between 1 and 2, and y follows x so the aspect ratio stays the
            // same.
            scale.x = Mathf.Max(scale.x, 1f);
            scale.x = Mathf.Min(scale.x, 2f);
            scale.y = scale.x;
            canvas.transform.localScale = scale;
        }
        else if (Input.touchCount == 1)
        {
            // Scrolling is only turned back on once a single finger touches; with zero touches it
            // stays in whatever state it was left.
            Rect.horizontal = true;
            Rect.vertical = true;
        }
    }
}
