using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// A free rectangle of a widget area, counted in cells of Widget.BaseSize. An area is a GameObject
/// whose local x/z square from -0.5 to 0.5 is the plate: its scale gives the plate's size, and
/// widgets sit on its local y = 0. A zone is used whole or cut into the widget's piece and the
/// pieces left over.
/// </summary>
public class WidgetZone
{
    public GameObject Parent { get; protected set; }

    // Corner cell and size of the zone, in cells of the area's grid.
    public int X { get; protected set; }
    public int Z { get; protected set; }
    protected int sizeX;
    protected int sizeZ;

    // Whether the widget placed here is turned a quarter to fit.
    protected bool rotated;

    // Size of the whole area, in cells.
    protected int areaCellsX;
    protected int areaCellsZ;

    protected WidgetZone(GameObject parent, int x, int z, int sizeX, int sizeZ, int areaCellsX, int areaCellsZ)
    {
        Parent = parent;
        X = x;
        Z = z;
        this.sizeX = sizeX;
        this.sizeZ = sizeZ;
        this.areaCellsX = areaCellsX;
        this.areaCellsZ = areaCellsZ;
    }

    public Quaternion WorldRotation
    {
        get
        {
            if (rotated)
            {
                return Parent.transform.rotation * Quaternion.Euler(0f, 90f, 0f);
            }
            return Parent.transform.rotation;
        }
    }

    /// <summary>
    /// The centre of the zone in the area's local space.
    /// </summary>
    public Vector3 LocalPosition
    {
        get
        {
            return new Vector3(
                (X + sizeX / 2f) / areaCellsX - 0.5f,
                0f,
                (Z + sizeZ / 2f) / areaCellsZ - 0.5f);
        }
    }

    protected int Area
    {
        get { return sizeX * sizeZ; }
    }

    public static WidgetZone CreateZone(GameObject area)
    {
        // The small epsilon keeps a plate of exactly n cells from rounding down to n - 1.
        Vector3 size = area.transform.lossyScale;
        int cellsX = Mathf.FloorToInt(size.x / Widget.BaseSize.x + 0.001f);
        int cellsZ = Mathf.FloorToInt(size.z / Widget.BaseSize.z + 0.001f);
        return new WidgetZone(area, 0, 0, cellsX, cellsZ, cellsX, cellsZ);
    }

    /// <summary>
    /// The smallest zone the widget fits in (turned a quarter if the widget allows it), or null.
    /// Among zones of the same size the first in the list wins.
    /// </summary>
    public static WidgetZone GetZone(List<WidgetZone> zones, Widget widget)
    {
        WidgetZone best = null;
        foreach (WidgetZone zone in zones)
        {
            if (zone.Fits(widget, false) || (widget.Rotate && zone.Fits(widget, true)))
            {
                if (best == null || zone.Area < best.Area)
                {
                    best = zone;
                }
            }
        }
        return best;
    }

    /// <summary>
    /// Cuts the zone for the widget. Returns null when the widget takes the whole zone; otherwise
    /// the widget's piece first, then the pieces left free: the strip beside it and the strip
    /// beyond it.
    /// </summary>
    public static List<WidgetZone> SubdivideZoneForWidget(WidgetZone zone, Widget widget)
    {
        bool turn = !zone.Fits(widget, false);
        int footprintX = turn ? widget.SizeZ : widget.SizeX;
        int footprintZ = turn ? widget.SizeX : widget.SizeZ;

        if (footprintX == zone.sizeX && footprintZ == zone.sizeZ)
        {
            zone.rotated = turn;
            return null;
        }

        List<WidgetZone> subdivisions = new List<WidgetZone>();

        WidgetZone used = new WidgetZone(zone.Parent, zone.X, zone.Z, footprintX, footprintZ, zone.areaCellsX, zone.areaCellsZ);
        used.rotated = turn;
        subdivisions.Add(used);

        if (zone.sizeX > footprintX)
        {
            subdivisions.Add(new WidgetZone(zone.Parent, zone.X + footprintX, zone.Z, zone.sizeX - footprintX, zone.sizeZ, zone.areaCellsX, zone.areaCellsZ));
        }
        if (zone.sizeZ > footprintZ)
        {
            subdivisions.Add(new WidgetZone(zone.Parent, zone.X, zone.Z + footprintZ, footprintX, zone.sizeZ - footprintZ, zone.areaCellsX, zone.areaCellsZ));
        }

        return subdivisions;
    }

    protected bool Fits(Widget widget, bool turn)
    {
        int footprintX = turn ? widget.SizeZ : widget.SizeX;
        int footprintZ = turn ? widget.SizeX : widget.SizeZ;
        return footprintX <= sizeX && footprintZ <= sizeZ;
    }
}
