/*
 * Lays out a given list of UI objects in one centred horizontal row inside this RectTransform and
 * sizes it to fit; objects from the previous layout are destroyed first.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScrollContentSimple : MonoBehaviour
{
    /// <summary>
    /// x is the gap between items and at both ends; y is each item's vertical anchored position.
    /// </summary>
    public Vector2 Offset;
    int Count;
    List<GameObject> InstPrefabs = new List<GameObject>();
    int LastIndex = -1;


    ResourceManager _resource;
    Profile _profile;
    GameUI _gameui;
    RectTransform contentRect;

    #region DestroyItems/Get/Remove

    /// <summary>
    /// Detaches first because Destroy takes effect at the end of the frame, so the object leaves
    /// the row at once.
    /// </summary>
    public void DestroyItem(GameObject obj)
    {
        obj.transform.SetParent(null);
        InstPrefabs.Remove(obj);
        Destroy(obj);
    }

    void DeleteItems()
    {
        if (InstPrefabs == null)
        {
            return;
        }
        foreach (GameObject obj in InstPrefabs)
        {
            Destroy(obj.gameObject);
        }
        InstPrefabs = null;
        InstPrefabs = new List<GameObject>();
    }

    #endregion DestroyItems/Get/Remove
   

    private void Awake()
    {
        contentRect = this.GetComponent<RectTransform>();
    }

    void Start()
    {
        _resource = ResourceManager.Instance;
        _profile = _resource.Profile;
        _gameui = GameUI.instance;
    }

   
 

    public void SetupScroll(List<GameObject> objects, int index = 0)
    {
        DeleteItems();
        
        if (objects.Count == 0) return;
        SetupItems(objects);
    }

    /// <summary>
    /// Example: Offset.x 10 with widths 100 and 50 gives width 180; centres land at -30 and 55,
    /// leaving 10 free at each end of the -90 to 90 span.
    /// </summary>
    public void SetupItems(List<GameObject> objects)
    {
        DeleteItems();
        float contentWidth = Offset.x;

        foreach(GameObject g in objects)
        {
            contentWidth += g.GetComponent<RectTransform>().rect.width + Offset.x;
            g.transform.SetParent(this.transform, false);
            InstPrefabs.Add(g);
        }

        contentRect.sizeDelta = new Vector2(contentWidth, contentRect.sizeDelta.y);

        Vector2 itemPosition = new Vector2(-contentWidth/2f, Offset.y);

        foreach (GameObject g in InstPrefabs)
        {
            RectTransform r = g.GetComponent<RectTransform>();
            itemPosition.x += Offset.x + r.rect.width/2f;
            r.anchoredPosition = itemPosition;
            itemPosition.x += r.rect.width / 2f;
        }

        contentRect.localPosition = new Vector2(contentWidth / 2f, contentRect.localPosition.y);
    }
}
