/*
 * Keeps every added widget in a flat list in insertion order and also indexes it by its exact
 * runtime type. AddWidget fills both; GetBehavior and GetBehaviors match only that exact type, so
 * asking for a base type misses subclass instances.
 */
using System;
using System.Collections.Generic;
using log4net;

/// <summary>
/// Simple container that holds widgets.
/// </summary>

public class WidgetManager
{
    protected static readonly ILog logger = LogManager.GetLogger(typeof(WidgetManager));

    private Dictionary<Type, List<Widget>> widgetMap;
    private List<Widget> widgets;

    public WidgetManager() {
        widgetMap = new Dictionary<Type, List<Widget>>();
        widgets = new List<Widget>();
    }

    public void AddWidget(Widget widget) {
        List<Widget> typedBehaviors;
        // The first widget of a type creates its list, and later ones append. Adding the same
        // widget twice stores it twice in both collections.
        if (widgetMap.ContainsKey(widget.GetType()))
        {
            typedBehaviors = widgetMap[widget.GetType()];
        }
        else
        {
            typedBehaviors = new List<Widget>();
            widgetMap.Add(widget.GetType(), typedBehaviors);
        }
        typedBehaviors.Add(widget);
        widgets.Add(widget);
    }

    public T GetBehavior<T>() where T : Widget
    {
        if (!widgetMap.ContainsKey(typeof(T)))
        {
            // Returns null when no widget of exactly type T was added.
            return default(T);
        }

        List<Widget> widgetsOfType = widgetMap[typeof(T)];

        if (widgetsOfType == null || widgetsOfType.Count == 0)
        {
            return default(T);
        }

        // The earliest-added widget of that type wins.
        return (T)widgetsOfType[0];
    }

    public List<T> GetBehaviors<T>() where T : Widget
    {
        // Always a new list, empty when nothing matches.
        List<T> widgets = new List<T>();

        if (!widgetMap.ContainsKey(typeof(T)))
        {
            return widgets;
        }

        List<Widget> widgetsOfType = widgetMap[typeof(T)];

        if (widgetsOfType != null)
        {
            foreach (Widget widget in widgetsOfType)
            {
                widgets.Add((T)widget);
            }
        }

        return widgets;
    }

    public void ActivateAllWidgets()
    {
        // Widgets activate in the order they were added.
        foreach (Widget widget in widgets)
        {
            widget.Activate();
        }
    }

}
