using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws UIControl's five series on the chart, one curve for each series' fit beside them, and passes
/// the title and axis settings on to the chart.
/// </summary>
public class Graph : MonoBehaviour
{
    public WMG_Axis_Graph graph;
    public UIControl uiControl;

    void Start()
    {
        // series 0..4 hold the data, series 5..9 the fit of each
        for (int i = 0; i < 5; i++)
        {
            graph.addSeries("Series" + i.ToString());
        }
        for (int i = 0; i < 5; i++)
        {
            graph.addSeries("Fit" + i.ToString());
        }
    }

    public void SetTitle(string title)
    {
        graph.graphTitleString = title;
    }

    public void SetXAxisLabel(string label)
    {
        graph.xAxis.AxisTitleString = label;
    }

    public void SetYAxisLabel(string label)
    {
        graph.yAxis.AxisTitleString = label;
    }

    public void SetXAxisMin(float value)
    {
        graph.xAxis.AxisMinValue = value;
    }

    public void SetXAxisMax(float value)
    {
        graph.xAxis.AxisMaxValue = value;
    }

    public void SetYAxisMin(float value)
    {
        graph.yAxis.AxisMinValue = value;
    }

    public void SetYAxisMax(float value)
    {
        graph.yAxis.AxisMaxValue = value;
    }

    public void SetXAxisNumTicks(int value)
    {
        graph.xAxis.AxisNumTicks = value;
    }

    public void SetYAxisNumTicks(int value)
    {
        graph.yAxis.AxisNumTicks = value;
    }

    public void SetXAxisLabelSkipInt(int value)
    {
        graph.xAxis.AxisLabelSkipInterval = value;
    }

    public void SetYAxisLabelSkipInt(int value)
    {
        graph.yAxis.AxisLabelSkipInterval = value;
    }

    /// <summary>
    /// Redraws the series from uiControl.seriesData. Lines and fits follow the toggles, since the
    /// connect toggles can be cleared without an event and a new range changes the points to fit.
    /// </summary>
    public void DisplayGraph()
    {
        for (int i = 0; i < 5; i++)
        {
            graph.lineSeries[i].pointValues = new List<Vector2>(uiControl.seriesData[i]);
            ConnectData(uiControl.connectDataToggle[i].value, i);
            FitData(uiControl.fitDataToggle[i].value, i, uiControl.fitDataType[i].index);
        }
    }

    public void DisplayDataOnGraph(bool value, int i)
    {
        graph.lineSeries[i].visible = value;
        graph.lineSeries[i + 5].visible = value && uiControl.fitDataToggle[i].value;
    }

    public void ConnectData(bool value, int i)
    {
        graph.lineSeries[i].hideLines = !value;
    }

    /// <summary>
    /// Fits series i by least squares: 0 linear y = m x + b, 1 exponential y = a b^x, 2 power
    /// y = a x^p, 3 quadratic y = c2 x² + c1 x + c0. The fit is drawn through the series' x values and
    /// its equation is shown in the series' label.
    /// </summary>
    public void FitData(bool value, int i, int fitType)
    {
        List<Vector2> points = uiControl.seriesData[i];
        WMG_Series curve = graph.lineSeries[i + 5];
        double slope = 0, intercept = 0, coeff = 0;
        curve.pointValues.Clear();
        if (value)
        {
            // the fitted y at x, for drawing the curve
            Func<double, double> fitted = x => slope * x + intercept;
            if (fitType == 0)
            {
                LineFit(points, false, false, out slope, out intercept);
            }
            else if (fitType == 1)
            {
                // ln y = ln a + x ln b
                LineFit(points, false, true, out slope, out intercept);
                slope = Math.Exp(slope);
                intercept = Math.Exp(intercept);
                fitted = x => intercept * Math.Pow(slope, x);
            }
            else if (fitType == 2)
            {
                // ln y = ln a + p ln x
                LineFit(points, true, true, out slope, out intercept);
                intercept = Math.Exp(intercept);
                fitted = x => intercept * Math.Pow(x, slope);
            }
            else if (fitType == 3)
            {
                QuadraticFit(points, out slope, out intercept, out coeff);
                fitted = x => slope * x * x + intercept * x + coeff;
            }

            foreach (Vector2 point in points)
            {
                curve.pointValues.Add(new Vector2(point.x, (float)fitted(point.x)));
            }
        }
        curve.hideLines = false;
        curve.visible = value && uiControl.displayDataToggle[i].value;
        uiControl.SetLineLabel(value, i, (float)slope, (float)intercept, (float)coeff);
    }

    // straight line through (x, y), or through their logarithms
    static void LineFit(List<Vector2> points, bool logX, bool logY, out double slope, out double intercept)
    {
        double n = points.Count, sx = 0, sy = 0, sxx = 0, sxy = 0;
        foreach (Vector2 point in points)
        {
            double x = logX ? Math.Log(point.x) : point.x;
            double y = logY ? Math.Log(point.y) : point.y;
            sx += x;
            sy += y;
            sxx += x * x;
            sxy += x * y;
        }
        slope = (n * sxy - sx * sy) / (n * sxx - sx * sx);
        intercept = (sy - slope * sx) / n;
    }

    // solves the normal equations for c2, c1 and c0 by Cramer's rule
    static void QuadraticFit(List<Vector2> points, out double c2, out double c1, out double c0)
    {
        double n = points.Count, s1 = 0, s2 = 0, s3 = 0, s4 = 0, t0 = 0, t1 = 0, t2 = 0;
        foreach (Vector2 point in points)
        {
            double x = point.x, y = point.y;
            s1 += x;
            s2 += x * x;
            s3 += x * x * x;
            s4 += x * x * x * x;
            t0 += y;
            t1 += x * y;
            t2 += x * x * y;
        }
        double d = Det(s4, s3, s2, s3, s2, s1, s2, s1, n);
        c2 = Det(t2, s3, s2, t1, s2, s1, t0, s1, n) / d;
        c1 = Det(s4, t2, s2, s3, t1, s1, s2, t0, n) / d;
        c0 = Det(s4, s3, t2, s3, s2, t1, s2, s1, t0) / d;
    }

    static double Det(double a, double b, double c, double d, double e, double f, double g, double h, double k)
    {
        return a * (e * k - f * h) - b * (d * k - f * g) + c * (d * h - e * g);
    }
}
