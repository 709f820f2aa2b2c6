/*
 * Shows the level grid for one country on the level-choice canvas, with the country's flag and
 * name and, when a candidate is given, the candidate's picture and name. Setup fills the header
 * through SetupCandidate, then SetupCountryLevels builds one button per level and passes the list
 * to SetupItems. SetupItems destroys the previous items, sizes the content, shifts it by whole
 * rows according to the completed-level count, and places each item on the grid. SetupScroll lays
 * out ready-made objects instead. Start resolves cached scene objects and singletons, and the
 * public entry points call it themselves when it has not run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CandidatesView : MonoBehaviour
{
    /// <summary>
    /// Grid column count; the content width is split among this many square cells.
    /// </summary>
    [Range(1, 10)] public int column;
    /// <summary>
    /// Gap in content units, used between cells and around the grid edges.
    /// </summary>
    [Range(0, 50)] public int offset;
    private int scrollToIndex = -1;
    private int quickScrollToIndex = -1;
    private int Count = 0;
    private GameObject[] instPrefabs;
    private Vector2[] instPos;
    private Vector2[] instScale;
    private RectTransform contentRect;
    private int nearestIndex;
    private bool isScrolling;
    private Vector2 contentVector;
    private bool isAccess = false;
    private ResourceManager _resource;
    private Profile _profile;
    private GameUI _gameui;
    private float RectControlMaxDistance;
    /// <summary>
    /// Header objects swapped by SetupCandidate: the no-back one shows when no candidate is given,
    /// the back one when there is a candidate.
    /// </summary>
    private GameObject ChooseLevelCandidateNoBack;
    private GameObject ChooseLevelCandidateBack;
    private Canvas ChooseLevelCanvas;

    private void Awake()
    {
        contentRect = GetComponent<RectTransform>();
    }

    private void Start()
    {
        ChooseLevelCandidateNoBack = GameObjectCache.Find("ChooseLevelCandidateNoBack");
        ChooseLevelCandidateBack = GameObjectCache.Find("ChooseLevelCandidateBack");
        ChooseLevelCanvas = GameObjectCache.Find("ChooseLevelCanvas").GetComponent<Canvas>();

        _resource = StaticSingleton<ResourceManager>.Instance;
        _profile = _resource.Profile;
        _gameui = SingletonBehaviour<GameUI>.instance;
    }

    public void SetupScroll(List<GameObject> objects, int index)
    {
        // Start may not have run when this is called, so cached objects and singletons are
        // resolved here.
        if (_gameui == null)
        {
            Start();
        }

        isAccess = false; 
        DeleteItems();

        // An empty list still destroys the previous items and leaves the grid empty.
        if (objects.Count == 0)
            return;

        quickScrollToIndex = index;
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

        var _levelCells = new GameObject[points.Count];
        for (int i = 0; i < points.Count; i++)
        {
            var cell = Instantiate(prefabObject);
            // Cells keep their local values when reparented. Each one then moves to the front of
            // the sibling list, so later cells render behind earlier ones and behind the item's
            // own children.
            cell.transform.SetParent(transform, false);
            cell.GetComponent<RectTransform>().sizeDelta = size;
            cell.transform.SetAsFirstSibling();
            cell.transform.localPosition = points[i];
            _levelCells[i] = cell;
        }
        return _levelCells;
    }

    private void setupLevelGeometry(GameObject obj, LevelSetting level, Vector2 size)
    {
        var geometry = level.Geometry;

        // Cell size and positions follow the level's row, column and skip layout, scaled to the
        // item width with zero spacing.
        var cellSize = LevelCreator.getCellSize(geometry.Row, geometry.Column, size.x, 0f);
        var points = LevelCreator.CreateDynamicLevelPoints(geometry.Row, geometry.Column, geometry.Skip, size.x, 0f);

        GenerateObjects(points, obj.transform, "ScrollLevelItemPrefab", cellSize);
    }
	
    private GameObject getLevel(int levelIndex, LevelSetting level, Vector2 size, bool completed, bool locked)
    {
        var obj = Instantiate(_resource.GetPrefab("LevelPrefab"));

        // Completed and unlocked shows the completed image; neither completed nor locked shows the
        // in-progress image; locked and not completed shows the lock.
        var inProgress = !completed && !locked;
        obj.SetGameObjectEnabled("CompletedLevelImage",  completed && !locked);
        obj.SetGameObjectEnabled("InProgressLevelImage", inProgress);
        obj.SetGameObjectEnabled("LockedLevelImage",    !inProgress &&  !completed);

        // Only completed and in-progress levels get a number; locked ones show no text.
        if (completed)
            obj.SetText("CompletedLevelText", levelIndex.ToString(), false);
        else if (!locked)
            obj.SetText("InProgressLevelText", levelIndex.ToString(), false);

        return obj;
    }

    public void Setup(CountrySetting country, CandidateStat candidate = null)
    {
        if (_gameui == null)
        {
            Start();
        }

        SetupCandidate(country, candidate);
        SetupCountryLevels(country, candidate);
    }

    public void SetupCandidate(CountrySetting country, CandidateStat candidate = null)
    {      
        ResourcesExtensions.PutSpriteToImage("ChooseLevelCanvasCountryImage", country.Name + "_Unlock", null);
        ChooseLevelCanvas.gameObject.SetText("ChooseLevelCanvasCountryText", country.Name.AsCountryName());

        // The country header is always set, but the candidate block appears only when a candidate
        // is passed.
        if (candidate != null)
        {
            ChooseLevelCandidateNoBack.SetActive(false);
            ChooseLevelCandidateBack.SetActive(true);

            ResourcesExtensions.PutSpriteToImage("ChooseLevelCandidateImage", candidate.Name, null);
            ChooseLevelCanvas.gameObject.SetText("ChooseLevelCandidateText", candidate.AsCandidateName());
        }
        else
        {
            ChooseLevelCandidateNoBack.SetActive(true);
            ChooseLevelCandidateBack.SetActive(false);
        }                     
    }

    private void SetupCountryLevels(CountrySetting country, CandidateStat candidate = null)
    {
        var Width = contentRect.rect.width - (column + 1) * offset;
        Width /= column;

        var size = new Vector2(Width, Width);

        var objects = new List<GameObject>();

        // Levels are numbered from 1 in the order of the settings or stats.
        var index = 1;
        var lastOpenIndex = 0;
        if (candidate == null)
        {
            // Without a candidate every level is drawn locked, and its click reports no candidate
            // and no level stat.
            foreach (var level in country.LevelSettings)
            {
                var obj = getLevel(index, level, size, false, true);

                AddButtonComponent(obj);

                obj.GetComponent<Button>().onClick.AddGameListener(() =>
                {
                    _gameui.LevelsItemPressed(country, null, null, obj);
                });

                obj.transform.SetParent(transform, false);

                objects.Add(obj);
                index++;
            }
        }
        else
        {
            // Single throws unless the candidate has exactly one country stat with this country's
            // name.
            var levels = candidate.CountryStats.Single(item => item.Name == country.Name).LevelStats;

            for (int i = 0; i < levels.Count; i++)
            {
                // lastOpenIndex counts completed levels wherever they sit, and later picks the row
                // to scroll to.
                if (levels[i].IsCompleted)
                    lastOpenIndex++;

                // The first level is never locked, and any later one is locked while its
                // predecessor is incomplete; completed flags true, false, false give locked false,
                // false, true.
                var isLocked = i > 0 ? !levels[i - 1].IsCompleted : false;

                var obj = getLevel(index, levels[i].Level, size, levels[i].IsCompleted, isLocked);
                // Copied into a per-iteration local, so the click lambda captures this level
                // rather than the shared loop counter i.
                var levelStat = levels[i];

				AddButtonComponent(obj);

				obj.GetComponent<Button>().onClick.AddGameListener(() =>
				{
					// A locked level reports a null candidate to the click handler, as in the
					// no-candidate case.
					_gameui.LevelsItemPressed(country, isLocked ? null : candidate, levelStat, obj);
				});

                obj.transform.SetParent(transform, false);
                objects.Add(obj);
                index++;
            }
        }        
        SetupItems(objects, lastOpenIndex);
    }

    /// <summary>
    /// Adds a Button only when one is missing, so the click listener added next has a component to
    /// attach to.
    /// </summary>
    private void AddButtonComponent(GameObject obj)
    {
		var button = obj.GetComponent<Button>();
		if (button == null)
		{
			obj.AddComponent<Button>();
		}
    }

    public void SetupItems(List<GameObject> objects, int lastOpenIndex = 0)
    {
        // The previous items are destroyed here, so callers do not need to clear the grid first.
        DeleteItems();

        var Width = contentRect.rect.width - (column + 1) * offset;
        Width /= column;


        Count = objects.Count;

        // The height holds one cell and one gap per row plus a final gap; 7 items in 3 columns of
        // width 100 with offset 20 give 3 * 100 + 3 * 20 + 20 = 380.
        var Height = Mathf.Ceil((float)Count / (float)column) * Width;
        Height += Mathf.Ceil((float)Count / (float)column) * offset + offset;


        contentRect.sizeDelta = new Vector2(contentRect.sizeDelta.x, Height);

        float wP = Width + offset;
        float hP = -(Width + offset);

        // Integer division picks the row of lastOpenIndex, and the content moves by that many row
        // pitches; lastOpenIndex 7 with 3 columns and pitch 120 gives row 2 and 240.
        var h = (lastOpenIndex / column) * -hP;

        contentRect.localPosition = new Vector2(0, h);

        var startPos = new Vector2(contentRect.rect.width / -2, contentRect.rect.height / 2);
        startPos.x += offset + (Width / 2);
        startPos.y -= offset + (Width / 2);

        var newPos = new Vector2(startPos.x, startPos.y);

        instPrefabs = new GameObject[Count];
        instPos = new Vector2[Count];


        int currColumn = 0;
        for (int i = 0; i < Count; i++)
        {
            //инициализация преподготовленного скролл-итема
            instPrefabs[i] = objects[i];

            //расчет позиций для лэйаута
            instPos[i] = newPos;
            // SetupCountryLevels parents each item before this point, and this loop only positions
            // them.
            instPrefabs[i].GetComponent<RectTransform>().anchoredPosition = newPos;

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
