/*
 * Lays out UI items in a grid with a fixed number of columns inside this object's RectTransform.
 * The grid holds candidate cards, country badges for one candidate, or level thumbnails. Each
 * filling path builds a list of GameObjects and passes it to SetupItems, which sizes the content,
 * positions every item and keeps them in instPrefabs. Refresh and SetupCountryInfoForCandidate
 * destroy those items through DeleteItems before refilling. Awake must run first to capture
 * contentRect, and the public entry points call Start themselves while the profile is unset.
 * Clicking an opened candidate card fills an info popup whose country list is the
 * AllCandidatesScroll found on CountryScrollViewContent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AllCandidatesScroll : MonoBehaviour
{
    /// <summary>
    /// Number of grid columns; the content width is split among this many square cells.
    /// </summary>
    [Range(1, 10)] public int column;
    /// <summary>
    /// Gap in content units, used between cells and around the grid edge, so a row of column cells
    /// takes column + 1 gaps.
    /// </summary>
    [Range(0, 50)] public int offset;
    private int scrollToIndex = -1;
    private int quickScrollToIndex = -1;
    private int Count = 0;
    /// <summary>
    /// Items currently laid out, in grid order; filled by SetupItems, destroyed and nulled by
    /// DeleteItems.
    /// </summary>
    private GameObject[] instPrefabs;
    /// <summary>
    /// Position given to each item by SetupItems, parallel to instPrefabs.
    /// </summary>
    private Vector2[] instPos;
    private Vector2[] instScale;
    private RectTransform contentRect;
    /// <summary>
    /// Index into instPrefabs read by GetCurrentIndex, GetCurrentItem and IsCurrentItem.
    /// </summary>
    private int nearestIndex;
    private bool isScrolling;
    private Vector2 contentVector;
    /// <summary>
    /// False while Refresh rebuilds the grid, true once it has finished.
    /// </summary>
    private bool isAccess = false;
    private ResourceManager _resource;
    private float RectControlMaxDistance;

    private Game _game;
    private Profile _profile;

    private void Awake()
    {      
        contentRect = GetComponent<RectTransform>();
    }

    private void Start()
    {
        _resource = StaticSingleton<ResourceManager>.Instance;
        _game = SingletonBehaviour<Game>.instance;
        _profile = _game._profile;
    }   

    private void SetupCountryPrefab(GameObject obj, CountrySetting setting, bool isPrezident)
    {
        // The flag picks the unlocked or locked variant of the country's sprite by suffixing its
        // name.
        obj.SetSprite("CountryImage", setting.Name + (isPrezident ? "_Unlock" : "_Lock"));
    }

    private void SetupCandidateInfo(CandidateStat stat)
    {
        var candidateInfoCanvas = GameObjectCache.Find("CandidateInfoCanvas"); 

        candidateInfoCanvas.SetSprite("CandidateImage", stat.Name);
        candidateInfoCanvas.SetText("CandidateName", stat.Name.AsCandidateName());
        candidateInfoCanvas.SetText("CandidateDescription", stat.Name.AsCandidateDescription());

        // Premium candidates show a fixed all-countries citizenship key instead of a native
        // country name.
        if(stat.Candidate.IsPremium)
            candidateInfoCanvas.SetText("CandidateCitizenship", "AllCandidate.Citizenship.AllCountry");
        else
        {
            var country = stat.Name.GetNativeCountry();
            candidateInfoCanvas.SetText("CandidateCitizenship", country.AsCountryName());
        }           
    }

    public void SetupCountryInfoForCandidate(CandidateStat stat)
    {
		// This may be called on an object whose Start has not run yet, so the singletons are
		// resolved on demand.
		if (_profile == null)
		{
			Start();
		}

        // Old badges are destroyed first, so repeated opens for different candidates do not pile
        // up children.
        DeleteItems();

        SetupCandidateInfo(stat);

        var objects = new List<GameObject>();
        var countries = _profile.PersistentData.Countries;

        var prefab = _resource.GetPrefab("InfoCountryPrefab");

        foreach (var country in countries)
        {
			GameObject pref = Instantiate(prefab);
			pref.transform.SetParent(transform, false);

            // Null when the candidate has no stat for this country, which shows the badge locked
            // just like an incomplete one.
            var countryStat = stat.GetCountry(country.Name);

			SetupCountryPrefab(pref, country, countryStat != null && countryStat.Completed);

			// Appends, so the badges keep the profile's country order.
			objects.Insert(objects.Count, pref);
        }
        SetupItems(objects);
    }

    private void onCandidateInfo(GameObject obj, CandidateStat stat)
    {
        if (stat != null)
        {
            // Listeners are cleared before the close handler is added, so opening the popup
            // repeatedly does not stack several close calls on one click.
            var closeBtn = GameObjectCache.Find("CandidateInfoCloseButton").GetComponent<Button>();
            closeBtn.onClick.RemoveAllListeners();
            closeBtn.onClick.AddGameListener(() => { HelperUI.ClosePopUp(null); });

            HelperUI.ShowPopUp(GameObjectCache.Find("CandidateInfoCanvas"));

            // The country list is filled through the first MonoBehaviour on
            // CountryScrollViewContent, which must be an AllCandidatesScroll for the cast to give
            // a non-null reference.
            var scroll = GameObjectCache.Find("CountryScrollViewContent").GetComponent<MonoBehaviour>() as AllCandidatesScroll;
            scroll.SetupCountryInfoForCandidate(stat);
        }
        else
        {
            // A null stat marks a candidate the player has not opened, so a tooltip is shown
            // instead of the popup.
            TooltipView.Show(obj, "Candidate.Locked.Description", TooltipPositioning.Vertical);
        }
    }

    private void SetupCandidatePrefab(GameObject obj, CandidateSetting setting, CandidateStat stat)
    {
        // The handler is attached to opened and locked cards alike; onCandidateInfo tells them
        // apart by the captured stat.
        obj.GetComponent<Button>().onClick.AddGameListener(() => { onCandidateInfo(obj, stat); });
        // Opened cards hide the lock background and show the candidate icon. Regular candidates
        // get their native country's headquarters mask, and premium ones get no mask.
        if (stat != null)
        {
            obj.SetGameObjectEnabled("ContentLockBackgroundImage", false);
            if (!setting.IsPremium)
            {
                var country = setting.Name.GetNativeCountry();
                obj.SetSprite("MaskCountryImage", country + "_Shtab");
                obj.SetEnabled("CandidatePremImage", false);
            }
            else
                obj.SetGameObjectEnabled("MaskCountryImage", false);

            obj.SetSprite("CandidateIconImage", setting.Name);

            var prezidents = _profile.CandidateManager.PresidentsCountForCandidate(setting.Name);
            // The president mark appears only if the candidate has at least one presidency.
            obj.SetEnabled("CandidatePresidentImage", prezidents > 0);
        }
        else
        {
            // Locked cards hide the normal background and show the candidate picture as a mask
            // over a lock. Regular candidates also show their native country's locked flag and
            // hide the premium images.
            obj.SetGameObjectEnabled("ContentBackgroundImage", false);
            if (setting.IsPremium)
                obj.SetEnabled("CountryLockImage", false);
            else
            {
                obj.SetEnabled("CandidatePremFillingImage", false);
                obj.SetGameObjectEnabled("CandidatePremImage", false);
                var country = setting.Name.GetNativeCountry();
                obj.SetSprite("CountryLockImage", country + "_Lock");
            }   
                
            obj.SetSprite("MaskLockCandidateImage", setting.Name);
        }
    }

    public void Refresh()
    {
		if (_profile == null)
		{
			Start();
		}

        // isAccess stays false while the old items are destroyed and the new ones built.
        isAccess = false;

        DeleteItems();

        var objects = new List<GameObject>();
        var settings = _profile.PersistentData.Candidates;
        var Width = contentRect.rect.width - (column + 1) * offset;
        Width /= column;

        Count = settings.Count;
        var prefab = _resource.GetPrefab("AllCandidatePrefab");
        var stats = _profile.CandidateManager.GetAllOpenedCandidates();
        int index = 0;

        // Opened candidates come first. Each premium one is inserted at the front, so premium
        // cards precede regular ones in reverse order, while regular ones are appended in order;
        // stats P1, R1, P2 yields P2, P1, R1.
        foreach (var stat in stats)
        {
            GameObject pref = Instantiate(prefab);
			pref.transform.SetParent(transform, false);
			SetupCandidatePrefab(pref, stat.Candidate, stat);
            if (stat.Candidate.IsPremium)
            {
                objects.Insert(0, pref);
                index++;
            }
            else
                objects.Insert(objects.Count, pref);
        }

        // Every setting without a matching stat is then appended as a locked card, after all
        // opened ones.
        foreach (var setting in settings)
        {
            // Null when no stat has this name; SingleOrDefault throws if two stats share it.
            var stat = stats.SingleOrDefault(cand => cand.Name == setting.Name);
            if (stat != null)
                continue;

            GameObject pref = Instantiate(prefab);
			pref.transform.SetParent(transform, false);
			SetupCandidatePrefab(pref, setting, stat);
            objects.Add(pref);
        }

        SetupItems(objects);
        isAccess = true;
    }

    private void DeleteItems()
    {
        if (instPrefabs == null)
            return;

        foreach (var o in instPrefabs)
        {
            Destroy(o.gameObject);
        }
        // Nulling the array makes a further DeleteItems a no-op until SetupItems fills it again.
        instPrefabs = null;
    }

    /// <summary>
    /// Finds obj in instPrefabs by reference; when obj is absent the stored index equals the array
    /// length.
    /// </summary>
    public void ScrollToItem(GameObject obj)
    {
        var idx = 0;
        foreach (var o in instPrefabs)
        {
            if (o == obj)
                break;
            idx++;
        }
		scrollToIndex = idx;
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

    private GameObject[] GenerateObjects(List<Vector2> points, Transform transform, string prefab, Vector2 size)
    {
        var prefabObject = _resource.GetPrefab(prefab);

        // Each point becomes one cell of the given size, parented to transform and placed at that
        // local point.
        var _levelCells = new GameObject[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            var cell = Instantiate(prefabObject);
            cell.transform.SetParent(transform);
            cell.GetComponent<RectTransform>().sizeDelta = size;
            // Each new cell moves to the front of the sibling list, so it renders behind the
            // item's existing children and behind cells created earlier.
            cell.transform.SetAsFirstSibling();
            cell.transform.localPosition = points[i];
            _levelCells[i] = cell;
        }
        return _levelCells;
    }

    private void setupLevelGeometry(GameObject obj, LevelSetting level, Vector2 size)
    {
        var geometry = level.Geometry;
        // The assignment both resizes the item and yields that size for the cell calculations.
        var objSize = obj.GetComponent<RectTransform>().sizeDelta = size;

        // Cell size and positions follow the level's row, column and skip layout, fitted to the
        // item width with zero spacing.
        var cellSize = LevelCreator.getCellSize(geometry.Row, geometry.Column, objSize.x, 0f);
        var points = LevelCreator.CreateDynamicLevelPoints(geometry.Row, geometry.Column, geometry.Skip, objSize.x, 0f);

        GenerateObjects(points, obj.transform, "ScrollLevelItemPrefab", cellSize);
    }

    private GameObject getLevel(LevelStat level, Vector2 size)
    {
        // Builds a display-only thumbnail: the item's own image becomes fully transparent so only
        // the generated cells show, and the lock, completion and unlock elements are hidden.
        var scrollItem = Instantiate(_resource.GetPrefab("ScrollItemPrefab"));
        setupLevelGeometry(scrollItem, level.Level, size);

        var levelImage = scrollItem.GetComponent<Image>();
        levelImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        // Single throws unless exactly one child carries each name.
        var lockImage = scrollItem.GetComponentsInChildren<Image>().Single(child => child.name == "LockImage");
        lockImage.enabled = false;
        var completeImage = scrollItem.GetComponentsInChildren<Image>().Single(child => child.name == "LevelCompleteImage");
        completeImage.enabled = false;
        var unlockButton = scrollItem.GetComponentsInChildren<Button>().Single(child => child.name == "ScrollItemUnlockButton");
        unlockButton.gameObject.SetActive(false);

        return scrollItem;
    }

    public void Setup(List<LevelStat> levels)
    {
        // Items are square, one grid cell each; width 500, 4 columns and offset 20 give (500 - 5 *
        // 20) / 4 = 100.
        var Width = contentRect.rect.width - (column + 1) * offset;
        Width /= column;

        var size = new Vector2(Width, Width);

        var items = new List<GameObject>();
        foreach (var level in levels)
        {
            var obj = getLevel(level, size);
            items.Add(obj);
        }

        SetupItems(items);
    }

    public void SetupItems(List<GameObject> objects)
    {
        var Width = contentRect.rect.width - (column + 1) * offset;
        Width /= column;

        Count = objects.Count;

        // The height holds one cell and one gap per row plus a final gap: 10 items in 4 columns
        // make 3 rows, so 3 * 100 + 3 * 20 + 20 = 380.
        var Height = Mathf.Ceil((float)Count / (float)column) * Width;
        Height += Mathf.Ceil((float)Count / (float)column) * offset + offset;

        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Height);

        // The content goes back to its local origin, so each fill starts from the same scroll
        // position whatever the previous one was.
        contentRect.localPosition = new Vector2(0, 0);

        // Pitch between cell centres; the vertical pitch is negative because rows run downward.
        float wP = Width + offset;
        float hP = -(Width + offset);

        // The first centre sits one gap plus half a cell in from the top-left corner; a 500 by 380
        // rect with the numbers above gives (-180, 120).
        var startPos = new Vector2(contentRect.rect.width / -2, contentRect.rect.height / 2);
        startPos.x += offset + Width / 2;
        startPos.y -= offset + Width / 2;

        var newPos = new Vector2(startPos.x, startPos.y);

        instPrefabs = new GameObject[Count];
        instPos = new Vector2[Count];

        int currColumn = 0;
        for (int i = 0; i < Count; i++)
        {
            //инициализация преподготовленного скролл-итема
            instPrefabs[i] = objects[i];
            // Reparenting keeps local values, so the anchored position set next is not changed by
            // the move.
            instPrefabs[i].GetComponent<RectTransform>().SetParent(transform, false);

            //расчет позиций для лэйаута
            instPos[i] = newPos;

            instPrefabs[i].GetComponent<RectTransform>().anchoredPosition = newPos;

            // After column items, x resets and y drops one pitch; with 4 columns, items 0 to 3
            // take x -180, -60, 60, 180 at y 120, and item 4 starts the next row at y 0.
            currColumn++;
            if (currColumn < column)
            {
                newPos.x += wP;
            }
            else if (currColumn == column)
            {
                startPos.y += hP;
                newPos.x = startPos.x;
                newPos.y = startPos.y;
                currColumn = 0;
            }
        }
    }
}
