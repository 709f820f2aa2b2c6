/// <summary>
/// A cell of a 2D grid.
/// </summary>
public struct Point2D
{
    public int X;
    public int Y;

    public static bool operator ==(Point2D a, Point2D b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(Point2D a, Point2D b)
    {
        return !(a == b);
    }
}
