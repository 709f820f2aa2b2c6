/*
 * Lays list elements out on a grid, 3×3 by default, and plans two timed paths across it that end
 * on two target elements. Generate picks a random start and walks the first path, then picks a
 * second start away from the first path's start and end and walks the second path. Both targets go
 * on their path ends, the remaining cells are filled row by row, and each path node then takes the
 * element under its cell. ElementSet fires for every cell written, targets included.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PathNode<T> {
    public Point2D Point;
    public T Element;
    public int Duration;
}

public class ItemsGrid<T> where T : class {
    private Point2D _dimensions;
    private readonly T[,] _field;
    private readonly List<T> _elements;
    private readonly bool _sequencialPath;
    /// <summary>
    /// Raised with the element and its x and y each time a cell is filled.
    /// </summary>
    public event System.Action<T, int, int> ElementSet;

    public ItemsGrid(Point2D dimensions, List<T> elements, bool sequencialPath = false) {
        _dimensions = dimensions;
        _elements = elements;
        _sequencialPath = sequencialPath;
        _field = new T[_dimensions.X, _dimensions.Y];
    }

    public ItemsGrid(List<T> elements, bool sequencialPath = false) : this(new Point2D { X = 3, Y = 3 }, elements, sequencialPath) {
    }

    public Point2D StartPoint { get; set; }
    public T TargetElement1 { get; set; }
    public T TargetElement2 { get; set; }
    public List<PathNode<T>> Path1 { get; private set; }
    public List<PathNode<T>> Path2 { get; private set; }

    /// <summary>
    /// The first path gets 30–60% of the time budget and the second 60–120%, so the second is
    /// usually longer. While the second path is walked, Path1 is already set, so its end cell is
    /// excluded as a next step.
    /// </summary>
    public void Generate(int durationLimitMs, int initialDurationMs, int regressionMs) {
        var path1Share = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0.3f, 0.6f);
        var path2Share = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0.6f, 1.2f);
        StartPoint = GetRandomPoint();
        Path1 = GenerateEmptyPath(durationLimitMs * path1Share, initialDurationMs, regressionMs);
        // The second start may not reuse the first path's start or end cell.
        var takenPoints = new[] { StartPoint, Path1.Last().Point };
        do {
            StartPoint = GetRandomPoint();
        } while (takenPoints.Contains(StartPoint));
        Path2 = GenerateEmptyPath(durationLimitMs * path2Share, initialDurationMs, regressionMs);

        // Targets are placed before the fill so SetElementsToField skips their cells.
        SetContent(TargetElement1, Path1.Last().Point);
        SetContent(TargetElement2, Path2.Last().Point);

        SetElementsToField();

        SetContentToPath(Path1);
        SetContentToPath(Path2);
    }

    private void SetContent(T element, Point2D point) {
        SetContent(element, point.X, point.Y);
    }

    private void SetContent(T element, int x, int y) {
        _field[x, y] = element;
        ElementSet?.Invoke(element, x, y);
    }

    private void SetElementsToField() {
        // Targets are filtered out, so the list is expected to hold one other element for each
        // remaining empty cell.
        var items = _elements.Where(elem => elem != TargetElement1 && elem != TargetElement2);
        var enumerator = items.GetEnumerator();
        // Cells are visited with y in the outer loop and x in the inner loop, and already-filled
        // cells are skipped.
        for (var y = 0; y < _dimensions.Y; y++) {
            for (var x = 0; x < _dimensions.X; x++) {
                if (_field[x, y] != null) { continue; }
                
                enumerator.MoveNext();
                SetContent(enumerator.Current, x, y);
            }
        }
        enumerator.Dispose();
    }

    /// <summary>
    /// Each node lasts `duration` ms, and each next node's duration changes by regressionMs. For a
    /// limit of 5000, initial 1000 and regression -100, the nodes last 1000, 900, 800, 700, 600,
    /// 500 and 400 ms (4900 total). A 300 ms node would reach 5200, so the walk stops at 7 nodes.
    /// </summary>
    private List<PathNode<T>> GenerateEmptyPath(float durationLimitMs, int initialDurationMs, int regressionMs = 0) {
        var result = new List<PathNode<T>>();
        var curDuration = 0;
        var duration = initialDurationMs;
        Point2D? previous = null;
        var current = StartPoint;
        while (curDuration + duration <= durationLimitMs) {
            result.Add(new PathNode<T> { Duration = duration, Point = current });
            curDuration += duration;
            duration += regressionMs;
            // Stops once durations shrink to zero or below, after the current node is added.
            if (duration <= 0) { break; }

            var p = current;
            current = GetNextPoint(current, previous);
            previous = p;
        }

        return result;
    }

    private Point2D GetNextPoint(Point2D current, Point2D? previuos = null) {
        return _sequencialPath ? GetNextPointSequencial(current, previuos) : GetNextPointRandom(current, previuos);
    }

    /// <summary>
    /// Steps down a column first. In a 3×3 grid, (0,2) goes to (1,0), and (2,2) wraps to (0,0).
    /// Path1's end cell is skipped by stepping once more.
    /// </summary>
    private Point2D GetNextPointSequencial(Point2D current, Point2D? previuos) {
        var nextPoint = current;
        nextPoint.Y++;
        if (nextPoint.Y == _dimensions.Y) {
            nextPoint.X++;
            nextPoint.Y = (0);
        }
        if (nextPoint.X == _dimensions.X) {
            nextPoint.X = 0;
        }

        if (Path1 != null && Path1.Last().Point == nextPoint) {
            return GetNextPointSequencial(nextPoint, previuos);
        }

        return nextPoint;
    }
    
    /// <summary>
    /// Picks uniformly among the up to eight neighbours, diagonals included, that lie inside the
    /// grid. The current cell, the previous cell and Path1's end are excluded. From corner (0,0)
    /// the candidates are (0,1), (1,0) and (1,1), less any excluded ones.
    /// </summary>
    private Point2D GetNextPointRandom(Point2D current, Point2D? previuos) {
        var xValidCoord = GetValidCoordinates(current.X, _dimensions.X);
        var yValidCoord = GetValidCoordinates(current.Y, _dimensions.Y);

        var gridsPointEnumerable = xValidCoord.SelectMany(x => yValidCoord.Select(y => new Point2D {X = x, Y = y})).Where(point => point != current);
        if (Path1 != null) {
            gridsPointEnumerable = gridsPointEnumerable.Where(point => point != Path1.Last().Point);
        }
        if (previuos != null) {
            gridsPointEnumerable = gridsPointEnumerable.Where(point => previuos == null || point != previuos.Value);
        }


        var gridsPoints = gridsPointEnumerable.ToList();

        return gridsPoints[Random.Range(0, gridsPoints.Count)];
    }

    private Point2D GetRandomPoint() {
        var x = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0, _dimensions.X);
        var y = StaticSingleton<Randomizer>.Instance.PseudoRandomRange(0, _dimensions.Y);
        return new Point2D {X = x, Y = y};
    }

    /// <summary>
    /// Returns the neighbouring coordinates clamped to the grid edge, for example 0 → {0,1}, and 2
    /// with lim 3 → {1,2}.
    /// </summary>
    private int[] GetValidCoordinates(int coord, int lim) {
        if (coord == 0) {
            return new[] {0, 1};
        }

        if (coord + 1 == lim) {
            return new[] {coord - 1, coord};
        }

        return new[] {coord - 1, coord, coord + 1};
    }

    /// <summary>
    /// Must run after the field is fully filled, because each node takes whatever element sits in
    /// its cell.
    /// </summary>
    private void SetContentToPath(List<PathNode<T>> path) {
        foreach (var node in path) {
            var point = node.Point;
            node.Element = _field[point.X, point.Y];
        }
    }
}
