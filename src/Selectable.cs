/*
 * A node in a tree of selectable objects that is navigated by directional input. Each node knows
 * its Parent and lays its Children out in a grid of ChildRowLength columns, storing each child's
 * column in x and row in y. Select, deselect, interact and cancel are forwarded to the node's
 * Highlight, to any BombComponent or InteractiveObject on the same GameObject, and to optional
 * callbacks. Each node can own a SelectableArea of trigger colliders. When navigation drills into
 * a node, its children's areas are switched on and its own area off. Drilling away switches them
 * off again up to the ancestor shared with the new location.
 */
using Assets.Scripts.Props;
using DarkTonic.MasterAudio;
using log4net;
using UnityEngine;

public class Selectable : MonoBehaviour
{
    protected static ILog logger = LogManager.GetLogger("Input");
    protected static readonly float DEFAULT_FOCUS_DISTANCE = 0.52f;

    public Selectable Parent;
    public Selectable[] Children;
    public bool IsPassThrough;
    public int ChildRowLength;
    public int x;
    public int y;
    public Highlightable Highlight;
    public bool ForceSelectionHighlight;
    public bool ForceInteractionHighlight;

    public bool FocusOnInteraction;
    public float FocusDistance;
    public SelectableArea SelectableArea;

    public System.Action OnSelect;

    public delegate void OnDeselectHandler(Selectable newSelectable);
    public OnDeselectHandler OnDeselect;
    public System.Action OnCancel;

    public delegate bool OnInteractHandler();
    public OnInteractHandler OnInteract;

    public System.Action OnHighlight;

    public Vector3 HighlightScale = Vector3.zero;

    public int DefaultSelectableIndex = 0;

    public bool StickyGaze = true;
    public Selectable LastSelectedChild { get; set; }

    //Other colliders that should be part of the SelectableArea
    public BoxCollider[] AdditionalCrosshairColliders = null;

    void Awake()
    {
    }

    void Start()
    {
        CreateSelectableArea();
        Init();
    }

    public void Init()
    {
        // Without a row length or children there is no grid to lay out, and the LastSelectedChild
        // check below is skipped as well.
        if (this.ChildRowLength == 0 || this.Children == null)
        {
            return;
        }

        // Integer division plus one extra pass covers a partial last row. With 7 children and
        // ChildRowLength 3, i runs from 0 to 2, so child 6 gets x 0, y 2, while indexes 7 and 8
        // fail the bounds check.
        for (int i = 0; i <= this.Children.Length / this.ChildRowLength; i++)
        {
            for (int j = 0; j < this.ChildRowLength; j++)
            {
                int index = i * this.ChildRowLength + j;
                if (index < this.Children.Length && this.Children[index] != null)
                {
                    this.Children[index].y = i;
                    this.Children[index].x = j;
                }
            }
        }

        // Clear LastSelectedChild if it's not an actual child of this Selectable.
        if (LastSelectedChild != null)
        {
            bool clear = true;
            // Matching is by reference. If a non-child were kept, GetCurrentChild would return a
            // node outside this grid.
            for (int i = 0; i < this.Children.Length; i++)
            {
                if (Children[i] == LastSelectedChild)
                {
                    clear = false;
                    break;
                }
            }
            if (clear)
            {
                LastSelectedChild = null;
            }
        }
    }

    public void SetHighlight(bool on)
    {
        if (Highlight == null)
        {
            return;
        }

        if (Highlight != null)
        {
            // OnHighlight fires only when turning the highlight on, and only when a Highlight
            // exists.
            if (on)
            {
                Highlight.On(GetHighlightType());
                if (OnHighlight != null) OnHighlight();
            }
            else
            {
                Highlight.Off();
            }
        }
    }

    protected Highlightable.HighlightType GetHighlightType()
    {
        Highlightable.HighlightType type;

        // The forced flags are checked first, interaction before selection. Otherwise an
        // InteractiveObject on this GameObject picks interaction, and anything else gets
        // selection.
        if (this.ForceInteractionHighlight)
        {
            type = Highlightable.HighlightType.Interaction;
        }
        else if (this.ForceSelectionHighlight)
        {
            type = Highlightable.HighlightType.Selection;
        }
        else if (GetComponent<InteractiveObject>() != null)
        {
            type = Highlightable.HighlightType.Interaction;
        }
        else
        {
            type = Highlightable.HighlightType.Selection;
        }

        return type;
    }

    public virtual void HandleSelect(bool playSound)
    {
        logger.DebugFormat("HandleSelect: {0}", name);

        SetHighlight(true);

        if (playSound)
        {
            MasterAudio.PlaySound3DAtTransformAndForget("selectiontick", transform);
        }

        if (OnSelect != null)
        {
            OnSelect.Invoke();
        }
    }

    public void HandleDeselect(Selectable newSelectable = null)
    {
        logger.DebugFormat("HandleDeselect: {0} (new selectable will be {1})", name, newSelectable);

        // Deselecting also ends any interaction on the InteractiveObject before OnDeselect
        // receives the new selectable.
        SetHighlight(false);

        OnInteractEnded();

        if (OnDeselect != null)
        {
            OnDeselect(newSelectable);
        }
    }

    /// <summary>
    /// Notifies BombComponent, then InteractiveObject, then OnInteract, in that order. The result
    /// tells SelectableManager whether to drill into a child, and it is false only when OnInteract
    /// returns false.
    /// </summary>
    public bool HandleInteract()
    {
        bool shouldSelectChild = true;

        logger.DebugFormat("OnInteract: {0}", name);

        BombComponent bombComponent = GetComponent<BombComponent>();
        if (bombComponent != null)
        {
            bombComponent.Focused();
        }

        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.Interact();
        }

        if (OnInteract != null)
        {
            shouldSelectChild = shouldSelectChild && OnInteract();
        }

        return shouldSelectChild;
    }

    public void OnInteractEnded()
    {
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.InteractEnded();
        }
    }

    public void HandleAnalog(float horizontal, float vertical)
    {
        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            interactiveObject.HandleAnalog(horizontal, vertical);
        }
    }

    /// <summary>
    /// Returns true when the InteractiveObject consumed the direction, which stops
    /// SelectableManager from moving the selection. Without an InteractiveObject the result is
    /// false.
    /// </summary>
    public virtual bool HandleDirection(BombGame.Direction direction)
    {
        bool passOnInput = false;

        InteractiveObject interactiveObject = GetComponent<InteractiveObject>();
        if (interactiveObject != null)
        {
            passOnInput = interactiveObject.HandleDirection(direction);
        }

        return passOnInput;
    }

    public void HandleCancel()
    {
        logger.DebugFormat("HandleCancel: {0}", name);
        
        // Cancelling leaves the parent, so a BombComponent on the parent is told it lost focus.
        if (this.Parent != null && this.Parent.GetComponent<BombComponent>() != null)
        {
            this.Parent.GetComponent<BombComponent>().Defocused();
        }

        if (OnCancel != null)
        {
            OnCancel();
        }
    }

    public float GetFocusDistance()
    {
        // A FocusDistance of zero, within float tolerance, counts as unset and falls back to 0.52.
        if (!Mathf.Approximately(this.FocusDistance, 0))
        {
            return this.FocusDistance;
        }

        return Selectable.DEFAULT_FOCUS_DISTANCE;
    }

    public Selectable GetDefaultChild()
    {
        // Prefers DefaultSelectableIndex when it is in range and that slot is filled; otherwise it
        // takes the first non-null child. The result is null when Children is empty or every slot
        // is null.
        if (this.Children.Length > 0)
        {
            if (DefaultSelectableIndex >= 0 && DefaultSelectableIndex < Children.Length
                && Children[DefaultSelectableIndex] != null)
            {
                return Children[DefaultSelectableIndex];
            }

            for (int i = 0; i < this.Children.Length; i++)
            {
                if (Children[i] != null)
                {
                    return Children[i];
                }
            }
        }

        return null;
    }

    public Selectable GetChild(int cX, int cY)
    {
        // Row-major lookup: with ChildRowLength 3, (cX 1, cY 2) is index 7. The cX checks stop a
        // column past the row's edge from wrapping into the next row. The slot found may still be
        // null.
        int childIndex = cY * this.ChildRowLength + cX;
        if (childIndex >= this.Children.Length || childIndex < 0 || cX >= this.ChildRowLength || cX < 0)
        {
            return null;
        }

        return this.Children[childIndex];
    }

    public Selectable GetSelectable(BombGame.Direction direction)
    {
        // Root nodes have no siblings to move to, and pass-through nodes never take directional
        // moves themselves.
        if (this.Parent == null)
        {
            return null;
        }
        if (this.IsPassThrough)
        {
            return null;
        }

        // The search radius is the larger of the grid's width and height. A ChildRowLength of 0
        // divides as 1; GetChild then finds no child, so there is no neighbour.
        int amount = Mathf.Max(this.Parent.ChildRowLength, this.Parent.Children.Length / Mathf.Max(1, this.Parent.ChildRowLength));

        // Scans outward. l counts steps in the chosen direction and a counts steps sideways, with
        // a in the outer loop, so every cell straight ahead is tried before any offset row or
        // column. Moving Right from (0,0) in a 3-wide grid tries (1,0), (2,0), then (1,-1) and
        // (1,1), then (2,-1) and (2,1). The first non-null hit wins, with the minus side before
        // the plus side.
        for (int a = 0; a < amount; a++)
        {
            for (int l = 1; l < amount; l++)
            {
                Selectable minusSide = null;
                Selectable plusSide = null;

                switch (direction)
                {
                    case BombGame.Direction.Up:
                        {
                            minusSide = this.Parent.GetChild(this.x - a, this.y - l);
                            plusSide = this.Parent.GetChild(this.x + a, this.y - l);
                        }
                        break;
                    case BombGame.Direction.Down:
                        {
                            minusSide = this.Parent.GetChild(this.x - a, this.y + l);
                            plusSide = this.Parent.GetChild(this.x + a, this.y + l);
                        }
                        break;
                    case BombGame.Direction.Left:
                        {
                            minusSide = this.Parent.GetChild(this.x - l, this.y - a);
                            plusSide = this.Parent.GetChild(this.x - l, this.y + a);
                        }
                        break;
                    case BombGame.Direction.Right:
                        {
                            minusSide = this.Parent.GetChild(this.x + l, this.y - a);
                            plusSide = this.Parent.GetChild(this.x + l, this.y + a);
                        }
                        break;
                }

                if (minusSide != null)
                {
                    return minusSide;
                }
                if (plusSide != null)
                {
                    return plusSide;
                }
            }
        }

        return null;
    }

    public void CreateSelectableArea()
    {
        // Does nothing when an area already exists or there is no Highlight, so repeated calls
        // never add a second area.
        if (this.SelectableArea == null && Highlight != null)
        {
            // The collider is added before the SelectableArea so that the area's Awake, which runs
            // during AddComponent on an active object, can find a collider on this GameObject.
            BoxCollider boxCollider = Highlight.gameObject.AddComponent<BoxCollider>();
            boxCollider.isTrigger = true;
            this.SelectableArea = Highlight.gameObject.AddComponent<SelectableArea>();
            this.SelectableArea.Selectable = this;
            this.SelectableArea.gameObject.layer = 11; // Layer 11 is the "Selection" layer defined in Unity.

            if ( AdditionalCrosshairColliders != null )
            {
                for ( int i = 0; i < AdditionalCrosshairColliders.Length; ++i )
                {
                    // Copy the component
                    BoxCollider additionalBoxCollider = Highlight.gameObject.AddComponent<BoxCollider>();
                    // Only size and center are copied. The copy lives on the Highlight's
                    // GameObject, so it is placed by that object's transform rather than the
                    // original's.
                    additionalBoxCollider.size = AdditionalCrosshairColliders[i].size;
                    additionalBoxCollider.center = AdditionalCrosshairColliders[i].center;
                    additionalBoxCollider.isTrigger = true;
                    // Add to SelectableArea so it is included in the crosshair selection check.
                    this.SelectableArea.Colliders.Add( additionalBoxCollider );
                    // Destroy the original.
                    Destroy( AdditionalCrosshairColliders[i].gameObject );
                }
            }

            // A new area starts disabled and is switched on only when its parent is drilled to.
            this.SelectableArea.DeactivateSelectableArea();
        }
    }

    //This GameObject has been drilled away from by newParent.
    public void OnDrillAway(Selectable newParent)
    {
        DeactivateChildSelectableAreas(newParent);
    }

    //This GameObject has been drilled to, so it should activate the SelectableAreas of its Children.
    public void OnDrillTo()
    {
       ActivateChildSelectableAreas();
    }

    /// <summary>
    /// The node's own area goes off while its children's areas go on, so the crosshair hits
    /// children rather than the enclosing area. Children without an area get one created here.
    /// </summary>
    protected void ActivateChildSelectableAreas()
    {
        if (this.SelectableArea != null)
        {
            this.SelectableArea.DeactivateSelectableArea();
        }

        for (int i = 0; i < Children.Length; ++i)
        {
            if (Children[i] != null)
            {
                if (Children[i].SelectableArea != null)
                {
                    Children[i].SelectableArea.ActivateSelectableArea();
                }
                else
                {
                    Children[i].CreateSelectableArea();
                    if (Children[i].SelectableArea != null)
                    {
                        Children[i].SelectableArea.ActivateSelectableArea();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Affects only direct children, unlike DeactivateChildSelectableAreas, which walks up the
    /// tree.
    /// </summary>
    public void DeactivateImmediateChildSelectableAreas()
    {
        for (int i = 0; i < Children.Length; ++i)
        {
            if (Children[i] != null && Children[i].SelectableArea != null)
            {
                Children[i].SelectableArea.DeactivateSelectableArea();
            }
        }
    }

    //Drilled away from this selectable's parent (newParent). Deactivate the child SelectableAreas, and up until the shared parent between this Selectable and the previous one.
    protected void DeactivateChildSelectableAreas(Selectable newParent)
    {
        // If newParent is this node or one of its descendants, the drill went deeper, so the
        // current areas stay as they are.
        Selectable parent = newParent;
        while (parent != null)
        {
            if (parent == this)
            {
                //We are still within the old structure. Don't disable it.
                return;
            }
            parent = parent.Parent;
        }

        Selectable curParent = this;
        // Walks from this node toward the root, switching off each level's children until
        // newParent is reached. With this = B, whose parent is A, and newParent = A, B's children
        // go off, then A's own area goes on and the loop stops. If newParent is not an ancestor,
        // every level up to the root is switched off.
        while (curParent != newParent && curParent != null)
        {
            for (int i = 0; i < curParent.Children.Length; ++i)
            {
                if (curParent.Children[i] != null && curParent.Children[i].SelectableArea != null)
                {
                    curParent.Children[i].SelectableArea.DeactivateSelectableArea();
                }
            }

            //Move towards the root.
            curParent = curParent.Parent;
            if (curParent != null && curParent == newParent)
            {
                //This is the shared parent between them. Don't deactivate it, activate it.
                if (curParent.SelectableArea != null)
                {
                    curParent.SelectableArea.ActivateSelectableArea();
                }
            }
        }
    }

    public Selectable GetCurrentChild()
    {
        // The remembered child takes priority, then the default child, so the result can be null.
        return this.LastSelectedChild ?? this.GetDefaultChild();
    }

    /// <summary>
    /// Returns the first null slot in Children, or -1 when every slot is filled.
    /// </summary>
    public int GetNextEmptyChildIndex()
    {
        for ( int i = 0; i < Children.Length; ++i )
        {
            if ( Children[i] == null )
            {
                return i;
            }
        }

        return -1;
    }
}
