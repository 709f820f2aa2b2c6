/*
 * Creates the game board cells for a geometry inside a given container. Every created cell is kept
 * in one list, so the next CreateCells call, or DestroyCells, removes the previous board. Each
 * cell is sized and placed from the geometry scaled to the container width. When a last chosen
 * level exists, its box sprite follows that level's country.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class CellsCreator : SingletonBehaviour<CellsCreator>
{
    private readonly List<GameObject> _levelCells = new List<GameObject>();

    public void initialize()
    {
    }

    public List<GameObject> CreateCells(GeometryInfo info, Transform transform, string namePrefix = "Cell")
    {
        var Width = transform.GetComponent<RectTransform>().rect.width;
        // Cell size uses a spacing of a tenth of the width, while the positions use zero spacing.
        var cellSize = info.getCellSize(Width, Width * 0.1f);

        var points = info.CreatePoints(Width, 0f);
        var results = new List<GameObject>();
        // The old board is cleared before new cells are added to the tracking list.
        DestroyCells();

        for (var i = 0; i < points.Count; i++)
        {
            var cell = CreateCell(points[i], transform, cellSize);
            cell.name = string.Format("{0}_{1}", namePrefix, i);
            _levelCells.Add(cell);
            results.Add(cell);
        }
        return results;
    }

    public void DestroyCells()
    {
        foreach (var cell in _levelCells)
        {
            // Destroy takes effect only after the current frame, so the renamed cell no longer
            // answers to its old name in the meantime.
            cell.gameObject.name += "_deleted";
            Destroy(cell.gameObject);
        }
        _levelCells.Clear();
    }

    private GameObject CreateCell(Vector2 position, Transform transform, Vector2 Size)
    {
        var resourceManager = StaticSingleton<ResourceManager>.Instance;
        var cell = Instantiate(resourceManager.GetPrefab("GameCellPrefab"));

        cell.transform.SetParent(transform, false);

        cell.GetComponent<RectTransform>().sizeDelta = Size;
        cell.transform.localPosition = position;

        var targetVector = new Vector2(0, 0);
        // The content image is placed one cell height above the cell's centre.
        targetVector.y = cell.GetComponent<RectTransform>().rect.height;

        var contentImage = cell.GetComponentsInChildren<Image>().Single(child => child.name == "ContentImage");
        contentImage.transform.localPosition = targetVector;
        var profile = Game.instance._profile;

        var lastChosenLevel = profile.LevelManager.GetLastChosenLevel();
        if(lastChosenLevel != null)
        {
            cell.SetSprite("CellBoxImage", lastChosenLevel.Country.Name + "_Game");
        }

        return cell;
    }
}
