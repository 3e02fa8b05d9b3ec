using UnityEngine;
using System.Collections;

/// <summary>
/// One cell of the maze grid. Init must run before Select, ShowWalls or CreateWall, because it sets
/// cell, useHidden and wallsDim.
/// </summary>
public class InvisibleMazeCell : MonoBehaviour {
	
	public GameObject WallPrefab; //We need a prefab to make a copy of for walls
	public GameObject PlayerIndicator; //Play indicator, to show the players current position
	public GameObject Identifier1; //Maze cells are no longer just walls, they can have an indicator on them. This is the first indicator
	public GameObject Identifier2; //Second indicator
	public GameObject Goal; //And of course the maze cell can be the "goal" or finish. Once there the maze is solved.

	private GameObject manualWalls; //Container for walls, created in Init
	private GameObject hiddenWalls; //Container for hidden walls, activated when the cell is selected
	private GameObject topWall; //The top wall
	private GameObject leftWall; //The left wall
	private GameObject bottomWall; //And so on
	private GameObject rightWall;
	private MazeCell cell; //The type of cell this is, so that we can get all the information about it required.
	private bool useHidden; //Whether hidden walls are used for this cell
	private float wallsDim; //This is the scale that the walls are created at.

	private bool alwaysShowing;

	private void Start()
	{
		
	}

	// Get some information about this maze cell and setup some things. Including indicators.
	public void Init(MazeCell mazeCell, int previousIndicatorCount, bool useHidden) {
		Goal.SetActive (false);
		cell = mazeCell;
		this.useHidden = useHidden;
		manualWalls = new GameObject ("Walls");
		manualWalls.transform.parent = transform;
		manualWalls.transform.localPosition = Vector3.zero;
		// The wall containers and wall positions are scaled down by this factor. A half-cell
		// offset of 0.5 becomes 0.5/60, about 0.0083, in cell space.
		wallsDim = 1f/60f;
		manualWalls.transform.localScale = new Vector3(wallsDim, wallsDim,wallsDim);
		manualWalls.transform.localRotation = Quaternion.identity;
		hiddenWalls = new GameObject("HiddenWalls");
		hiddenWalls.transform.parent = transform;
		hiddenWalls.transform.localPosition = Vector3.zero;
		hiddenWalls.transform.localScale = new Vector3(wallsDim, wallsDim,wallsDim);
		hiddenWalls.transform.localRotation = Quaternion.identity;
		// Only the first identifier cell (no earlier indicators) gets Identifier1, and later ones
		// get Identifier2. An identifier cell keeps exactly one marker, and a plain cell loses
		// both.
		if (cell.IsIdentifier && previousIndicatorCount < 1) {
			Identifier1.SetActive(true);
		}
		else {
			Destroy(Identifier1);
		}
		if (cell.IsIdentifier && previousIndicatorCount > 0) {
			Identifier2.SetActive(true);
		}
		else {
			Destroy(Identifier2);
		}
		Destroy (manualWalls);
		// Select shows the hidden walls' container, so a cell that uses them keeps it.
		if (!useHidden) {
			Destroy (hiddenWalls);
		}
	}

	/// <summary>
	/// Creates a wall for the cell on the given side.
	/// </summary>
	/// <param name="wallPosition">Wall position.</param>
	protected GameObject CreateWall(BombGame.Direction wallPosition)
	{
	
		//Use the prefab
		GameObject wall = Instantiate (WallPrefab) as GameObject;
		//Set up the parent
		wall.transform.parent = transform;
		//Depending on the direction we will need to put it in the correct place
		switch (wallPosition) {
		//If the position is top, we'll need to move the wall up and create it thin horizontal, while staying within the bounds
		case BombGame.Direction.Up:
			wall.transform.localScale = new Vector3 (wallsDim, wall.transform.localScale.y, wall.transform.localScale.z);
			wall.transform.localPosition = new Vector3 (0,0,0.5f-(wall.transform.localScale.z/2));
			break;
		//If the position is bottom, move it down the same way as above
		case BombGame.Direction.Down:
			wall.transform.localScale = new Vector3 (wallsDim, wall.transform.localScale.y, wall.transform.localScale.z);
			wall.transform.localPosition = new Vector3 (0,0,-0.5f+(wall.transform.localScale.z/2));
			break;
		//If the position is left, move the wall left and create it thin vertical, while staying within the bounds
		case BombGame.Direction.Left:
			wall.transform.localScale = new Vector3(wall.transform.localScale.x, wall.transform.localScale.y, wallsDim);
			wall.transform.localPosition = new Vector3 ((wall.transform.localScale.x/2)-0.5f,0,0);
			break;
		//If the position is right, move the wall right the same way as above
		case BombGame.Direction.Right:
			wall.transform.localScale = new Vector3(wall.transform.localScale.x, wall.transform.localScale.y, wallsDim);
			wall.transform.localPosition = new Vector3 (0.5f-(wall.transform.localScale.x/2),0,0);
			break;
		}
		// The offset from the switch is scaled after it is set. For Up with a wall z scale of s, z
		// ends at (0.5 - s/2)/60.
		wall.transform.localPosition *= wallsDim;
		//Reset rotation, just in case
		wall.transform.localRotation = Quaternion.identity;
		//Show the wall
		wall.SetActive (true);
		//Remove reference to prefab parent	
		GameObject bricks = wall.transform.GetChild(0).gameObject;
		// The visible bricks are moved onto the cell before the wall object is destroyed, so they
		// outlive it.
		bricks.transform.parent = wall.transform.parent;
		Destroy(wall);
		return wall;
	}


	//Selects the cell, or sets the players position
	public void Select()
	{
		//Show the Player marier
		PlayerIndicator.SetActive(true);
		//Disable this objects renderer, so the indicator shows
		renderer.enabled = false;
		//Set its position to this cell
		PlayerIndicator.transform.position = transform.position;
		//If hidden walls are to be used, activate their parent
		if (useHidden) {
			hiddenWalls.SetActive(true);
		}
	}

	//Deselcts the maze cell. Opposite of Select
	public void Deselect()
	{
		PlayerIndicator.SetActive(false);
		renderer.enabled = true;
	}

	//Set the maze cell to the goal.
	public void SetGoal(bool isGoal)
	{
		if (isGoal) {
			renderer.enabled = false;
			Goal.SetActive(true);
		}
		else {
			// The Goal object is destroyed rather than hidden, so a cell can be made the goal only
			// before the first SetGoal(false).
			Destroy(Goal);
		}
	}

	protected enum WallPosition
	{
		Top,
		Bottom,
		Left,
		Right
	}

	public void ShowWalls(float duration, BombGame.Direction direction)
	{
		CreateWall(direction);
		// Any duration above -1, including 0, schedules HideWalls. -1 or less marks the walls as
		// always showing, which makes HideWalls skip its wait.
		if (duration > -1) {
			StartCoroutine(HideWalls(duration));
		}
		else {
			alwaysShowing = true;
		}
	}

	IEnumerator HideWalls(float duration)
	{
		if (alwaysShowing == false) {
			yield return new WaitForSeconds(duration);
			if (gameObject.activeSelf == true) {
			}
		}
	}
}
