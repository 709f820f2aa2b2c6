/*
 * Computes centre points for a grid of level cells around the origin, using a static cell size and
 * gap. CreateDynamicLevelPoints fits the cells to a given total size by swapping those statics for
 * one call.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelCreator
{
    private static Vector2 _cellSize = new Vector2(170, 170);
    private static Vector2 _cellOffset = new Vector2(10, 10);

    public static List<Vector2> CreateLevelPoints(int row, int column)
    {
        return CreateLevelPoints(row, column, new int[] { });
    }

    /// <summary>
    /// Cells are square and sized by the longer axis. For example, 3 rows, 4 columns, Size 700 and
    /// offset 20 give (700 - 3*20) / 4 = 160.
    /// </summary>
    public static Vector2 getCellSize(int row, int column, float Size, float offset)
    {
        int biggestAxis = Mathf.Max(row, column);
        float size = Size - ((biggestAxis - 1) * offset);
        size /= biggestAxis;
        return new Vector2(size, size);
    }

    public static List<Vector2> CreateDynamicLevelPoints(int row, int column, int[] pointsToSkip, float Size, float offset)
    {
        // The statics are saved and restored, so later calls to CreateLevelPoints keep the 170/10
        // defaults.
        var prevCellSize = _cellSize;
        var prevCellOffset = _cellOffset;

        _cellSize = getCellSize(row, column, Size, offset);
        _cellOffset.x = offset;
        _cellOffset.y = offset;

        var points = CreateLevelPoints(row, column, pointsToSkip);

        _cellSize = prevCellSize;
        _cellOffset = prevCellOffset;

        return points;
    }

    public static List<Vector2> CreateLevelPoints(int row, int column, int[] pointsToSkip)
    {
        var point = new Vector2();
        // Starts at the top-left cell centre. For example, 3 columns of 170 with gap 10 give x =
        // -(255 - 85) - 10 = -180.
        point.x = -(column * 0.5f * _cellSize.x - _cellSize.x * 0.5f);
        point.x -= (column - 1) * 0.5f * _cellOffset.x;
        point.y = row * 0.5f * _cellSize.y - _cellSize.y * 0.5f;
        point.y += (row - 1) * 0.5f * _cellOffset.y;

        var points = new List<Vector2>();
        var delta = new Vector2(_cellSize.x + _cellOffset.x, -_cellSize.y - _cellOffset.y);
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < column; j++)
            {
                // Skip indices are 1-based and built as i * column + j, the row-major numbering.
                var index = i * column + j;
                if (!pointsToSkip.Contains(index + 1))
                {
                    points.Add(point);
                }
                point.x += delta.x;
            }
            // Undoes the last step and flips direction, so rows alternate left-to-right and
            // right-to-left and points come out in snake order.
            point.x -= delta.x;
            delta.x *= -1;

            point.y += delta.y;
        }
        
        return points;
    }
}
