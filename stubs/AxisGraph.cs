// Stand-in for the charting asset that Graph draws on, which can't be had here: it holds what it is
// told to draw and draws nothing. ToString() gives what it would draw, as text.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class WMG_Axis
{
    public string AxisTitleString = "";
    public float AxisMinValue;
    public float AxisMaxValue = 1;
    public int AxisNumTicks = 5;
    public int AxisLabelSkipInterval;

    public override string ToString()
    {
        return "\"" + AxisTitleString + "\" " + Text(AxisMinValue) + " to " + Text(AxisMaxValue) + ", " + AxisNumTicks + " ticks, skip " + AxisLabelSkipInterval;
    }

    public static string Text(float value)
    {
        return value.ToString(CultureInfo.InvariantCulture);
    }
}

public class WMG_Series
{
    public string seriesName;
    public List<Vector2> pointValues = new List<Vector2>();
    public bool visible = true;
    public bool hideLines = true;
}

public class WMG_Axis_Graph
{
    public string graphTitleString = "";
    public WMG_Axis xAxis = new WMG_Axis();
    public WMG_Axis yAxis = new WMG_Axis();
    public List<WMG_Series> lineSeries = new List<WMG_Series>();

    public WMG_Series addSeries(string seriesName)
    {
        WMG_Series series = new WMG_Series { seriesName = seriesName };
        lineSeries.Add(series);
        return series;
    }

    public override string ToString()
    {
        StringBuilder text = new StringBuilder();
        text.AppendLine("Graph \"" + graphTitleString + "\"");
        text.AppendLine("X axis " + xAxis);
        text.AppendLine("Y axis " + yAxis);
        foreach (WMG_Series series in lineSeries)
        {
            if (series.visible && series.pointValues.Count > 0)
            {
                text.Append(series.seriesName + (series.hideLines ? ":" : " joined:"));
                foreach (Vector2 point in series.pointValues)
                {
                    text.Append(" (" + WMG_Axis.Text(point.x) + ", " + WMG_Axis.Text(point.y) + ")");
                }
                text.AppendLine();
            }
        }
        return text.ToString();
    }
}
