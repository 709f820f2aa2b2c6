/*
 * Lays out a list of UI objects in a horizontal row under this RectTransform. It moves the content
 * so that one item's local position is cancelled out, and it grows items toward maxScale as they
 * near that point. SetupScroll replaces the items and places them. Update then runs each frame: it
 * switches off the ScrollRect's inertia once a drag ends and motion slows, and it eases the
 * content to the nearest item or to a requested one. Scrolling must be told when a drag starts and
 * stops. In IsRectControl mode there is no snapping or scaling; the content is only pulled back
 * inside its end limits.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SnapScroll : MonoBehaviour
{
    /// <summary>
    /// Number of laid-out items; SetupItems overwrites it from the list, so any value set in the
    /// inspector is replaced.
    /// </summary>
    public int Count;

    [Range(-500, 1000)]
    public int posOffset;
    [Range(0, 1000)]
    public int scaleOffsetSpeed;

    [Range(1, 20)]
    public float backPosSpeed;
    [Range(1, 20)]
    public float scaleSpeed;

    [Range(0, 5)]
    public float scaleOffset;
    [Range(0.1f, 1.5f)]
    public float minScale;
    [Range(0.1f, 1.5f)]
    public float maxScale;

    public ScrollRect scrollRect;
    [Range(200, 600)]
    public int scrollVelocityOff;

    [Range(-600, 600)]
    public float YOffset;
    
    public bool IsRectControl;

    /// <summary>
    /// Update does nothing until this is true; SetupScroll sets it only after a non-empty list.
    /// </summary>
    public bool IsAccess;

    private GameObject[] instPrefabs;
    /// <summary>
    /// For each item, the content anchoredPosition that brings that item to the anchor point, which
    /// is its negated local position.
    /// </summary>
    private Vector2[] instPos;
    private Vector2[] instScale;
    private RectTransform contentRect;
    /// <summary>
    /// Item closest to the current content x, or a pending target that has been forced in its
    /// place.
    /// </summary>
    private int nearestIndex;
    private bool isScrolling;
    /// <summary>
    /// Only the x of this vector is ever set, so each write to anchoredPosition also puts the
    /// content's y at 0.
    /// </summary>
    private Vector2 contentVector;

    /// <summary>
    /// Lower bound for the content x in rect-control mode.
    /// </summary>
    private float RectControlMaxDistance;

    /// <summary>
    /// Index to ease toward, -1 when none; it is cleared once the nearest item equals it.
    /// </summary>
    private int scrollToIndex = -1;

    /// <summary>
    /// Like scrollToIndex, but the content jumps instead of easing.
    /// </summary>
    private int quickScrollToIndex = -1;

    void Awake()
    {
        contentRect = GetComponent<RectTransform>();
    }

    public void SetupScroll(List<GameObject> objects, int index)
    {
        DeleteItems();

        // An empty list leaves no items and IsAccess unchanged, so Update stays idle if it was
        // false.
        if (objects.Count == 0) return;

        // Must be set before SetupItems, because SetupItems ends in QuickUpdate, which reads it.
        quickScrollToIndex = index;

        SetupItems(objects);

        IsAccess = true;
    }

    void DeleteItems()
    {
        if (instPrefabs == null)
            return;

        foreach (var prefab in instPrefabs)
            Destroy(prefab.gameObject);

        instPrefabs = null;
    }

    public void ScrollToItem(GameObject obj)
    {
        int i = 0;

        // Matches obj by reference; Update then eases to it once no drag or fast fling is under
        // way.
        foreach (var prefab in instPrefabs)
        {
            if (prefab == obj)
                break;
            i++;
        }

        scrollToIndex = i;
    }

    public int GetCurrentIndex()
    {
        return nearestIndex;
    }

    public GameObject GetCurrentItem()
    {
        return instPrefabs[nearestIndex];
    }

    public bool IsCurrentItem(GameObject obj)
    {
        return instPrefabs[nearestIndex] == obj;
    }

    void SetupItems(List<GameObject> objects)
    {
        Count = objects.Count;

        instPrefabs = new GameObject[Count];
        instPos = new Vector2[Count];
        instScale = new Vector2[Count];


        Vector2 first = new Vector2(0, YOffset);
        if (IsRectControl)
        {
            // Puts the first item's left edge posOffset in from the content's left edge: width
            // 1000, item 200, offset 20 gives x = -500 + 100 + 20 = -380.
            first.x -= contentRect.rect.width / 2;
            first.x += objects[0].GetComponent<RectTransform>().sizeDelta.x / 2;
            first.x += posOffset;
        }

        for (int i = 0; i < Count; i++)
        {
            instPrefabs[i] = objects[i];
            instPrefabs[i].GetComponent<RectTransform>().SetParent(transform, false);
            // Each later item is placed at the previous x plus posOffset plus its own width;
            // 200-wide items with posOffset 20 starting at 0 sit at 0, 220 and 440, so instPos
            // holds 0, -220 and -440.
            if (i != 0)
                instPrefabs[i].transform.localPosition = new Vector2(instPrefabs[i - 1].transform.localPosition.x + posOffset + objects[i].GetComponent<RectTransform>().sizeDelta.x, instPrefabs[i].transform.localPosition.y + YOffset);
            else
                instPrefabs[i].transform.localPosition = first;
            instPos[i] = -instPrefabs[i].transform.localPosition;
        }


        // Negated distance by which the last item's right edge passes half the content width, so
        // leftward scrolling stops once that edge reaches the right side.
        RectControlMaxDistance = instPrefabs[instPrefabs.Length - 1].transform.localPosition.x;
        RectControlMaxDistance -= contentRect.rect.width / 2;
        RectControlMaxDistance += instPrefabs[instPrefabs.Length - 1].GetComponent<RectTransform>().sizeDelta.x / 2;
        RectControlMaxDistance *= -1;

        QuickUpdate();
    }

    public void Scrolling(bool scroll)
    {
        isScrolling = scroll;

        // Update turns inertia off when motion slows, so a new drag turns it back on.
        if (isScrolling == true && scrollRect.inertia == false)
            scrollRect.inertia = true;
    }

    /// <summary>
    /// Applies scales and the snap position at once, with no easing; it runs right after layout.
    /// </summary>
    void QuickUpdate()
    {
        if (IsRectControl)
        {
            return;
        }


        float nearestDistance = float.MaxValue;

        for (int i = 0; i < Count; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - instPos[i].x);

            
            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestIndex = i;
                
            }

            // With a positive scaleOffset, a distance of 0 gives an infinite ratio, which the
            // clamp turns into maxScale.
            float scale = Mathf.Clamp(1 / (distance / scaleOffsetSpeed) * scaleOffset, minScale, maxScale);
            instScale[i].x = scale;
            instScale[i].y = scale;
            instPrefabs[i].transform.localScale = instScale[i];


        }

        // A pending jump wins over scrollToIndex; it is cleared on a later pass that finds it
        // already nearest, which follows right after this jump.
        if (quickScrollToIndex >= 0)
        {
            if (nearestIndex == quickScrollToIndex)
            {
                quickScrollToIndex = -1;
            }

            else
                nearestIndex = quickScrollToIndex;

            contentVector.x = instPos[nearestIndex].x;
            contentRect.anchoredPosition = contentVector;

        }

        else
        {
            if (scrollToIndex >= 0)
            {
                if (nearestIndex == scrollToIndex)
                    scrollToIndex = -1;
                else
                    nearestIndex = scrollToIndex;
            }


            contentVector.x = instPos[nearestIndex].x;
            contentRect.anchoredPosition = contentVector;
        }

    }

    void Update()
    {
        if (IsAccess == false)
            return;

        if (instPrefabs == null)
            return;

        // Past either end, at or beyond the first item's stop or the last item's stop, with no
        // drag, inertia is cut so the ScrollRect cannot carry the content further.
        if (contentRect.anchoredPosition.x >= instPos[0].x && !isScrolling
                || contentRect.anchoredPosition.x <= instPos[instPos.Length - 1].x && !isScrolling)
        {
            scrollRect.inertia = false;
        }
        if (IsRectControl)
        {
            float absVelocity = Mathf.Abs(scrollRect.velocity.x);
            if (absVelocity < scrollVelocityOff
                     && !isScrolling)
            {
                scrollRect.inertia = false;
            }

            // While dragging or moving fast the ScrollRect owns the position; only afterwards is
            // the content pulled back inside the range from RectControlMaxDistance to 0.
            if (isScrolling || absVelocity > scrollVelocityOff)
                return;

            if (contentRect.anchoredPosition.x > 0f)
            {
                contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, 0f, backPosSpeed * Time.deltaTime);
                contentRect.anchoredPosition = contentVector;
            }

            else if (contentRect.anchoredPosition.x < RectControlMaxDistance)
            {
                contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, RectControlMaxDistance, backPosSpeed * Time.deltaTime);
                contentRect.anchoredPosition = contentVector;
            }
            return;
        }




        float nearestDistance = float.MaxValue;

        for (int i = 0; i < Count; i++)
        {
            float distance = Mathf.Abs(contentRect.anchoredPosition.x - instPos[i].x);

            if (distance < nearestDistance)
            {
                nearestDistance = distance;
                nearestIndex = i;
            }

            float scale = Mathf.Clamp(1 / (distance / scaleOffsetSpeed) * scaleOffset, minScale, maxScale);
            // Both axes ease from the current x scale, which keeps each item uniformly scaled.
            Vector2 newScale = new Vector2
            {
                x = Mathf.SmoothStep(instPrefabs[i].transform.localScale.x, scale, scaleSpeed * Time.deltaTime),
                y = Mathf.SmoothStep(instPrefabs[i].transform.localScale.x, scale, scaleSpeed * Time.deltaTime)
            };

            // The transform is written only when the scale actually changed.
            if (instScale[i] != newScale)
            {
                instScale[i] = newScale;
                instPrefabs[i].transform.localScale = newScale;
            }
        }
        Vector2 velocity = scrollRect.velocity;
        float absVelocity1 = Mathf.Abs(velocity.x);
        if (absVelocity1 < scrollVelocityOff
            && !isScrolling)
        {
            scrollRect.inertia = false;
        }

        if (isScrolling || absVelocity1 > scrollVelocityOff)
            return;

        // A jump target is applied at once, while a scrollToIndex target is eased toward like any
        // nearest item.
        if (quickScrollToIndex >= 0)
        {
            if (nearestIndex == quickScrollToIndex)
            {
                quickScrollToIndex = -1;
            }
            
            else
                nearestIndex = quickScrollToIndex;

            contentVector.x = instPos[nearestIndex].x;
            contentRect.anchoredPosition = contentVector;

        }

        else
        {
            if (scrollToIndex >= 0)
            {
                if (nearestIndex == scrollToIndex)
                    scrollToIndex = -1;
                else
                    nearestIndex = scrollToIndex;
            }
            // With no target, this eases to whichever item is nearest, which is what produces the
            // snap.
            contentVector.x = Mathf.SmoothStep(contentRect.anchoredPosition.x, instPos[nearestIndex].x, backPosSpeed * Time.deltaTime);
            contentRect.anchoredPosition = contentVector;
        }
    }
}
