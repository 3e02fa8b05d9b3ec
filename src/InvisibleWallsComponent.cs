/*
 * A maze bomb module: on Awake it takes a random maze from the rule set when a scene manager
 * exists, wires the keypad buttons, picks a start and goal cell and builds a 6×6 grid of cell
 * visuals under the background. Activation reveals the grid and highlights the start. Each button
 * press becomes a direction, and MoveToCell checks the grid bounds and the maze walls, striking on
 * a wall, otherwise moving the highlight or passing at the goal. InitState must run before
 * InitCells, because InitCells marks the goal cell.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using log4net;
using Assets.Scripts.Missions;
using Assets.Scripts.Records;

public class InvisibleWallsComponent : BombComponent, IButtonParent {

	private const int MAX_CELLS = 6;
	private const float MARGIN = 0.1f;

	public GameObject Background;
	public InvisibleMazeCell CellProto;
	public GameObject ScreenOn;
	public GameObject ScreenOff;
	public List<List<InvisibleMazeCell>> Cells;
	public Stack<InvisibleMazeCell> cellPath;
	public List<KeypadButton> Buttons;

	private bool useHidden = false;
	private Maze maze;
	private MazeCell currentCell;
	private MazeCell previousCell;
	private MazeCell goalCell;

	#region

	protected static ILog logger = LogManager.GetLogger("InvisibleWallsComponent");

	#endregion

	#region Unity Lifecycle

	protected override void Awake() {
		base.Awake();
		ComponentType = ComponentTypeEnum.Maze;
		cellPath = new Stack<InvisibleMazeCell>();
		if (SceneManager.Instance != null) {
			maze = Assets.Scripts.Rules.RuleManager.Instance.MazeRuleSet.GetRandomMaze();
		}
		InitButtons();
		InitState();
		InitCells();
		Destroy(CellProto.gameObject);
		Background.SetActive(false);
		ScreenOn.SetActive(false);
		ScreenOff.SetActive(true);
	}

	#endregion

	#region Private Methods

	private void InitButtons() {
		for (int i = 0; i < Buttons.Count; i++) {
			Buttons[i].ParentComponent = this;
			Buttons[i].ButtonIndex = i;
		}
	}

	private void InitState() {
		currentCell = GetRandomCell();
		goalCell = GetRandomCell();
		// Rejects any goal within one step on both axes, the start itself included; with start
		// (2,3), a goal of (3,4) is redrawn but (4,3) is kept.
		while (Mathf.Abs(goalCell.X - currentCell.X) <= 1 && Mathf.Abs(goalCell.Y - currentCell.Y) <= 1) {
			goalCell = GetRandomCell();
		}
	}

	private MazeCell GetRandomCell() {
		// The integer Random.Range excludes its upper bound, so each coordinate falls in 0..5.
		return maze.GetCell(Random.Range(0,MAX_CELLS),Random.Range(0,MAX_CELLS));
	}

	private void InitCells() {
		var cellWidth = 0.15f;
		var margin = 0.05f;
		var startLocation = new Vector3(-.5f + margin,0f,-.5f + margin);
		var identifierNum = 0;
		Cells = new List<List<InvisibleMazeCell>>();
		for(int i = 0; i < MAX_CELLS; i++) {
			var list = new List<InvisibleMazeCell>();
			Cells.Add(list);
			for(int j = 0; j < MAX_CELLS; j++) {
				// i runs along x and j along z, inverted so j=0 sits at the top; for i=0, j=0 the
				// position is x = -0.45 + 0.075 = -0.375 and z = -0.45 + 5·0.15 + 0.075 = 0.375.
				var position = new Vector3(startLocation.x + (i * cellWidth) + (cellWidth/ 2),startLocation.y,startLocation.z + ((MAX_CELLS - j - 1) * cellWidth) + (cellWidth / 2));
				var cell = Instantiate(CellProto,Vector3.zero,Quaternion.identity) as InvisibleMazeCell;
				cell.transform.parent = Background.transform;
				cell.transform.localPosition = position;
				cell.transform.localRotation = Quaternion.identity;
				cell.gameObject.SetActive(true);
				var mazeCell = maze.GetCell(i,j);
				// identifierNum is passed before it is incremented, so identifier cells are
				// numbered 0, 1, 2… in column-by-column order.
				cell.Init(mazeCell,identifierNum,useHidden);
				cell.SetGoal((i == goalCell.X && j == goalCell.Y));
				if (mazeCell.IsIdentifier)
					identifierNum++;
				list.Add(cell);
			}
		}
	}

	#endregion
	#region Public Methods

	[ContextMenu("Test Activate")]
	public override void Activate() {
		base.Activate();
		Background.SetActive(true);
		ScreenOn.SetActive(true);
		ScreenOff.SetActive(false);
		// Cells is indexed [X][Y], matching the [i][j] order used when building it.
		Cells[currentCell.X][currentCell.Y].Select();
	}

	public void HandleDirection(BombGame.Direction direction) {
		switch (direction) {
			case BombGame.Direction.Up:
				// Up lowers Y because row 0 is drawn at the top.
				MoveToCell(currentCell.X,currentCell.Y - 1,direction);
				break;
			case BombGame.Direction.Down:
				MoveToCell(currentCell.X,currentCell.Y + 1,direction);
				break;
			case BombGame.Direction.Left:
				MoveToCell(currentCell.X - 1,currentCell.Y,direction);
				break;
			case BombGame.Direction.Right:
				MoveToCell(currentCell.X + 1,currentCell.Y,direction);
				break;
			default:
				break;
		}
	}

	private void MoveToCell(int x, int y, BombGame.Direction direction) {
		if (IsSolved) return;
		logger.DebugFormat("Attempted move {0},{1} to {2},{3}",currentCell.X,currentCell.Y,x,y);
		// A move off the grid is ignored without a strike.
		if (x < 0 || x >= MAX_CELLS || y < 0 || y >= MAX_CELLS) return;
		if (MazeCell.WallBetween(currentCell,maze.GetCell(x,y),useHidden)) {
			// The blocked wall is shown on the current cell in the attempted direction before the
			// strike.
			Cells[currentCell.X][currentCell.Y].ShowWalls(-1f,direction);
			logger.Debug("Hit wall");
			HandleStrike(InteractionTypeEnum.PushButton);
		} else {
			Cells[currentCell.X][currentCell.Y].Deselect();
			currentCell = maze.GetCell(x,y);
			// The goal cell is never selected; the module passes instead.
			if (currentCell == goalCell) {
				HandlePass();
			} else {
				Cells[x][y].Select();
			}
		}
	}

	public bool ButtonDown(int index) {
		// An unmapped index leaves None, which HandleDirection ignores.
		var direction = BombGame.Direction.None;
		switch(index) {
			case 0:
				direction = BombGame.Direction.Up;
				break;
			case 1:
				direction = BombGame.Direction.Left;
				break;
			case 2:
				direction = BombGame.Direction.Right;
				break;
			case 3:
				direction = BombGame.Direction.Down;
				break;
		}
		HandleDirection(direction);
		return false;
	}

	public bool ButtonUp(int index) {
		return false;
	}

	public bool IsLocked() {
		// Presses are locked once the bomb has detonated.
		return Bomb.HasDetonated;
	}

	#endregion
}
