/// <summary>
/// A cell of the vault grid; X grows rightward and Y upward.
/// </summary>
public class GridIndex
{
    public int X;
    public int Y;

    /// <summary>
    /// Without arguments the index is (0, 0).
    /// </summary>
    public GridIndex()
    {
    }

    public GridIndex(int x, int y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Copies the fields, so later changes to either index do not reach the other.
    /// </summary>
    public GridIndex(GridIndex other)
    {
        X = other.X;
        Y = other.Y;
    }

    /// <summary>
    /// The neighbour may lie outside the grid, which IsValid tells.
    /// </summary>
    public GridIndex GetLeft()
    {
        return new GridIndex(X - 1, Y);
    }

    public GridIndex GetRight()
    {
        return new GridIndex(X + 1, Y);
    }

    public GridIndex GetAbove()
    {
        return new GridIndex(X, Y + 1);
    }

    public GridIndex GetBelow()
    {
        return new GridIndex(X, Y - 1);
    }

    /// <summary>
    /// With the 8 by 6 grid, (7, 5) is valid and (8, 0) is not.
    /// </summary>
    public bool IsValid()
    {
        return X >= 0 && X < Constants.GridSizeX && Y >= 0 && Y < Constants.GridSizeY;
    }

    /// <summary>
    /// Compares coordinates, not references, and reads both operands, so neither may be null.
    /// </summary>
    public static bool operator ==(GridIndex a, GridIndex b)
    {
        return a.X == b.X && a.Y == b.Y;
    }

    public static bool operator !=(GridIndex a, GridIndex b)
    {
        return !(a == b);
    }
}
