/*
 * Describes a grid of Row by Column cells with some cells left out by their 1-based index in Skip.
 * Point and cell-size calculations are passed to LevelCreator, and GetInverted builds the
 * complementary grid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class GeometryInfo {
    public int Row;
    public int Column;
    public int[] Skip = new int[]{};


    public List<Vector2> CreatePoints(float space, float offset = 0f) {
        return LevelCreator.CreateDynamicLevelPoints(Row, Column, Skip, space, offset);
    }

    public int PointCount{
        get {
            return Row*Column - Skip.Length;
        }
    }

    public GeometryInfo GetInverted()
    {
        var result = new GeometryInfo { Row = Row, Column = Column, Skip = new int[PointCount] };
        // Every index from 1 to Row*Column that is not in Skip is moved into the new Skip, so only
        // the old skipped cells remain. For example, a 2x2 grid with Skip {2} gives Skip {1,3,4}.
        // This assumes Skip holds distinct in-range indices.
        for (int counter = 0, i = 1; i <= Row*Column; i++)
        {
            if (!Skip.Contains(i))
            {
                result.Skip[counter++] = i;
            }
        }

        return result;
    }

    public Vector2 getCellSize(float space, float offset = 0)
    {
        return LevelCreator.getCellSize(Row, Column, space, offset);
    }
}
