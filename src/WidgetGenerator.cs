using UnityEngine;
using System.Collections.Generic;
using log4net;

/// <summary>
/// Configures the generation of Widgets.
/// </summary>

public class WidgetGenerator : MonoBehaviour
{
    //Number of widgets to generate in addition to required widgets
    public int NumberToGenerate = 5;

    //A list of widget types that must be generated.
    public List<Widget> RequiredWidgets;

    //List of the types of widgets that can generated. Any prefab in this list will be
    //randomly generated with a length of NumberToGenerate
    public List<Widget> Widgets;

    //Areas widgets can be attached to
    private List<WidgetZone> zones;

    //Transforms used to define areas on which widgets can exist
    public List<GameObject> Areas;

    protected static readonly ILog logger = LogManager.GetLogger(typeof(WidgetGenerator));

    // Use this for initialization
    public void Start ()
    {
        // With no areas, zones stays null and nothing is generated; a caller must run Init before
        // GenerateWidgets.
        if (Areas.Count > 0) {
            Init(Areas);
            GenerateWidgets(new WidgetManager());
        }
    }

    public void Init(List<GameObject> areas) {
        AddZones(areas);
    }

    /// <summary>
    /// Generates a new set of widgets.
    /// </summary>
    /// <param name="widgetManager"></param>
    public void GenerateWidgets(WidgetManager widgetManager) {
        //First create the required widgets
        foreach (Widget requiredWidget in RequiredWidgets)    {
            // Required widgets are placed before random ones so they claim space first; a null
            // result means no zone fitted and that widget is skipped.
            Widget newWidget = CreateWidget(requiredWidget); 

            if (newWidget != null) {
                // The widget is added before InitWidget, so InitWidget sees this widget and
                // earlier ones in the manager, but not later ones.
                widgetManager.AddWidget(newWidget);
                newWidget.InitWidget(widgetManager);
            }
        }

        //Next, create randoms up to the random generation length
        for (int i = 0; i < NumberToGenerate; i++) {
            // With no prefabs, Range(0, 0) returns 0 and Widgets[0] would throw.
            if (Widgets.Count == 0) {
                break;
            }
                
            // The integer Range excludes its upper bound, so the index runs from 0 to Count - 1,
            // and a prefab may be picked more than once.
            Widget newWidget = CreateWidget(Widgets[UnityEngine.Random.Range(0, Widgets.Count)]); 

            if (newWidget != null) {
                widgetManager.AddWidget(newWidget);
                newWidget.InitWidget(widgetManager);
            }
        }
    }

    /// <summary>
    /// Determines which zone is the best zone to place a given widget, where "best" is defined
    /// as the smallest one that can fit it.
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
	private WidgetZone GetZone(Widget widget) {
        WidgetZone zone = WidgetZone.GetZone(zones, widget);

        if (zone == null)        {
            return null;
        }

        // Taken out of the free list so no later widget can get it; if it is not subdivided, the
        // whole zone is used.
        zones.Remove(zone);

        List<WidgetZone> subdivisions = WidgetZone.SubdivideZoneForWidget(zone, widget);
        if (subdivisions != null)        {            
            // Every subdivision except the one returned stays free for later widgets.
            zones.AddRange(subdivisions);

            //Remove the first subdivision, as it gets returned (i.e. we're using it.)
            zones.Remove(subdivisions[0]);

            return subdivisions[0];
        }

        return zone;
    }

    /// <summary>
    /// Instantiates a widget prefab and configures it in a plate zone.
    /// </summary>
    /// <param name="prefab"></param>
    /// <returns>Returns the created widget if it can be placed or null if there is no space.</returns>
    private Widget CreateWidget(Widget prefab) {
        // The instance exists before a zone is chosen, so it is destroyed again when nothing fits.
        Widget newWidget = Instantiate(prefab) as Widget;

        WidgetZone zone = GetZone(newWidget);

        if (zone == null)        {
            Destroy(newWidget.gameObject);
            return null;
        }

        //Rotate
        newWidget.transform.rotation = zone.WorldRotation;


        //Move to final position
        newWidget.transform.parent = zone.Parent.transform;
        // The position is set in the zone parent's local space, then the widget is reparented to
        // the grandparent while keeping its world placement.
        newWidget.transform.localPosition = zone.LocalPosition;
        newWidget.transform.parent = zone.Parent.transform.parent;

        logger.DebugFormat("Added widget: {0} at {1}, {2}", newWidget.GetType().Name, zone.X, zone.Z);

        return newWidget;
    }

    /// <summary>
    /// Generates a list of zones from the provided list of Game Objects
    /// </summary>
    /// <param name="areas"></param>
    private void AddZones(List<GameObject> areas)
    {
        // Each call replaces all free zones, so calling Init again resets placement.
        zones = new List<WidgetZone>();
        foreach (GameObject area in areas)
        {
            zones.Add(WidgetZone.CreateZone(area));
        }
    }

}
