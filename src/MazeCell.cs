/// <summary>
/// One cell of a maze: X is the column from the left, Y the row from the top. Each side has a wall
/// unless the maze opened it.
/// </summary>
public class MazeCell
{
    public int X { get; protected set; }
    public int Y { get; protected set; }

    /// <summary>
    /// Identifier cells carry a marker, so the player can tell which maze the module shows.
    /// </summary>
    public bool IsIdentifier { get; set; }

    public bool WallUp = true;
    public bool WallDown = true;
    public bool WallLeft = true;
    public bool WallRight = true;

    public MazeCell(int x, int y)
    {
        X = x;
        Y = y;
    }

    /// <summary>
    /// Whether a wall stands between two side-by-side cells; cells that do not touch are always
    /// walled off. These mazes have no hidden walls, so useHidden changes nothing.
    /// </summary>
    public static bool WallBetween(MazeCell from, MazeCell to, bool useHidden)
    {
        int dx = to.X - from.X;
        int dy = to.Y - from.Y;

        if (dx == 1 && dy == 0)
        {
            return from.WallRight;
        }
        if (dx == -1 && dy == 0)
        {
            return from.WallLeft;
        }
        if (dx == 0 && dy == 1)
        {
            return from.WallDown;
        }
        if (dx == 0 && dy == -1)
        {
            return from.WallUp;
        }
        return true;
    }
}
