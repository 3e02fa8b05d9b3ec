/// <summary>
/// A grid of cells, all walled in until passages are opened between neighbours.
/// </summary>
public class Maze
{
    protected MazeCell[,] cells;

    public Maze(int width, int height)
    {
        cells = new MazeCell[width, height];
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                cells[x, y] = new MazeCell(x, y);
            }
        }
    }

    /// <summary>
    /// The same cell object for the same coordinates every time.
    /// </summary>
    public MazeCell GetCell(int x, int y)
    {
        return cells[x, y];
    }

    /// <summary>
    /// Takes down the wall between two side-by-side cells, on both sides.
    /// </summary>
    public void OpenPassage(MazeCell a, MazeCell b)
    {
        if (b.X == a.X + 1)
        {
            a.WallRight = false;
            b.WallLeft = false;
        }
        else if (b.X == a.X - 1)
        {
            a.WallLeft = false;
            b.WallRight = false;
        }
        else if (b.Y == a.Y + 1)
        {
            a.WallDown = false;
            b.WallUp = false;
        }
        else if (b.Y == a.Y - 1)
        {
            a.WallUp = false;
            b.WallDown = false;
        }
    }
}
