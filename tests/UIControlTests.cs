/*
 * Drives UIControl end to end: each test builds a scene with Program.BuildScene, sends it the
 * console's own "click NAME" and "set NAME VALUE" commands through Program.Run, and then reads the
 * chart stub's series and axes or the elements of the UI tree. File dialogs take their answers
 * from lines that Answer queues in Console.In.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.UIElements;
using Xunit;

// The file dialogs read Console.In, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each feature through the scene as the start builds it, driven by the start's own commands.
/// </summary>
public class UIControlTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from its own freshly started
    /// scene and its own new temporary folder.
    /// </summary>
    UIControl scene = Program.BuildScene();
    string folder = Directory.CreateTempSubdirectory().FullName;

    WMG_Axis_Graph Chart
    {
        get { return scene.graph.graph; }
    }

    void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Program.Run(scene, command);
        }
    }

    // the lines that the next file dialogs read
    void Answer(params string[] lines)
    {
        // The trailing newline lets the last line be read like the others. An empty line cancels a
        // dialog, and once the lines run out ReadLine gives null, which cancels too.
        Console.SetIn(new StringReader(string.Join("\n", lines) + "\n"));
    }

    T Element<T>(string name) where T : VisualElement
    {
        return scene.root.Q<T>(name);
    }

    bool Shown(string name)
    {
        return Element<VisualElement>(name).style.display == DisplayStyle.Flex;
    }

    string Points(int series)
    {
        // Floats are formatted in the current culture, so the whole-number points these tests
        // check print as "(1,2)".
        return string.Join(" ", Chart.lineSeries[series].pointValues.Select(p => "(" + p.x + "," + p.y + ")"));
    }

    [Fact]
    public void StartShowsOnlyTheDataWindow()
    {
        Assert.True(Shown("InputDataWindow"));
        Assert.False(Shown("TitleDataWindow") || Shown("XaxisFormatWindow") || Shown("YaxisFormatWindow"));
        Assert.False(Shown("XWarning") || Shown("YWarning"));
    }

    [Fact]
    public void EachOptionButtonShowsItsOwnWindowOnly()
    {
        string[] buttons = { "DataButton", "TitleButton", "XAxisButton", "YAxisButton" };
        string[] windows = { "InputDataWindow", "TitleDataWindow", "XaxisFormatWindow", "YaxisFormatWindow" };
        // Going from the last button back to the first means the very first click must already
        // hide the data window shown at start; for i = 2 the expected sequence is false, false,
        // true, false.
        for (int i = 3; i >= 0; i--)
        {
            Run("click " + buttons[i]);
            Assert.Equal(windows.Select((window, j) => i == j), windows.Select(Shown));
        }
    }

    [Fact]
    public void PlotSplitsColumnPairsIntoSeriesAndClearsTheFormat()
    {
        // a header and unparsed pairs add no point, and pairs past the fifth series are skipped
        Run("set DataInputTextField x,y,x,y\\n1,2,10,20\\n3,4,30,40\\n5,6,50,60,a,b,a,b,a,b,99,99,7", "click PlotDataButton");
        // A second plot, after turning Connect on and typing an x label, must clear both again.
        Run("click ConnectData0Toggle", "set XaxisLabelTextField x", "click PlotDataButton");

        Assert.Equal("(1,2) (3,4) (5,6)", Points(0));
        Assert.Equal("(10,20) (30,40) (50,60)", Points(1));
        Assert.Equal("", Points(2));
        // The expected range keeps both minimums at 0, with the largest plotted x (50) and the
        // largest plotted y (60) as maximums.
        Assert.Equal((0f, 50f, 0f, 60f), (Chart.xAxis.AxisMinValue, Chart.xAxis.AxisMaxValue, Chart.yAxis.AxisMinValue, Chart.yAxis.AxisMaxValue));
        Assert.True(Shown("Series0Window") && Shown("Series1Window") && !Shown("Series2Window"));
        Assert.True(Element<Toggle>("DisplaySeries0").value && Element<Toggle>("DisplaySeries1").value);
        Assert.Equal("", Element<TextField>("XaxisLabelTextField").text);
        Assert.False(Element<Toggle>("ConnectData0Toggle").value);
        Assert.True(Chart.lineSeries[0].hideLines);
    }

    [Fact]
    public void OpenFilePlotsTheChosenFileUntilThePathIsCleared()
    {
        string file = Path.Combine(folder, "data.csv");
        File.WriteAllText(file, "7,8\n9,10\n");
        // The first open gets a path that does not exist, which the stub dialog refuses, so the
        // read-file field stays empty. The second open gets the real file, whose pairs then
        // replace the typed 1,2.
        Answer(file + ".missing", file);
        Run("set DataInputTextField 1,2", "click OpenFileButton");
        Assert.Equal("", Element<TextField>("ReadFileTextField").text);

        Run("click OpenFileButton", "click PlotDataButton");
        Assert.Equal(file, Element<TextField>("ReadFileTextField").text);
        Assert.Equal("(7,8) (9,10)", Points(0));

        // Setting the path to nothing makes the next plot read the typed data again.
        Run("set ReadFileTextField", "click PlotDataButton");
        Assert.Equal("(1,2)", Points(0));
    }

    [Fact]
    public void TitleAndAxisLabelsReachTheChart()
    {
        Run("set TitleTextField Growth", "set XaxisLabelTextField Days", "set YaxisLabelTextField Cells");
        Assert.Equal(("Growth", "Days", "Cells"), (Chart.graphTitleString, Chart.xAxis.AxisTitleString, Chart.yAxis.AxisTitleString));
    }

    [Fact]
    public void AxisRangeFiltersPointsAndAnUnparsedValueRestoresTheData()
    {
        Run("set DataInputTextField 1,2\\n3,4\\n5,6", "click PlotDataButton");
        string all = "(1,2) (3,4) (5,6)";
        // Each step sets one bound and names the series 0 points still plotted: a number drops the
        // points beyond it, while an empty or unparsed value such as abc or - brings all three
        // back.
        var steps = new[]
        {
            ("XAxisMaxTextField", "4", "(1,2) (3,4)"),
            ("XAxisMaxTextField", "abc", all),
            ("XAxisMinTextField", "2", "(3,4) (5,6)"),
            ("XAxisMinTextField", "", all),
            ("YAxisMaxTextField", "4", "(1,2) (3,4)"),
            ("YAxisMaxTextField", "", all),
            ("YAxisMinTextField", "3", "(3,4) (5,6)"),
            ("YAxisMinTextField", "-", all),
        };
        foreach ((string field, string value, string points) in steps)
        {
            Run("set " + field + " " + value);
            Assert.Equal(points, Points(0));
        }
        // With every bound undone, the axes return to 0 up to the data's largest x, 5, and largest
        // y, 6.
        Assert.Equal((0f, 5f, 0f, 6f), (Chart.xAxis.AxisMinValue, Chart.xAxis.AxisMaxValue, Chart.yAxis.AxisMinValue, Chart.yAxis.AxisMaxValue));
    }

    [Fact]
    public void SkipIntervalPastTicksLessTwoWarns()
    {
        foreach (string axis in new[] { "X", "Y" })
        {
            Run("set " + axis + "axisNumTicks 5", "set " + axis + "axisLabelSkipInterval 4");
            Assert.True(Shown(axis + "Warning"));
            // The limit in the warning is the tick count less two: 5 ticks allow a skip interval
            // below 3, so 4 warns.
            Assert.Equal("For axis ticks of 5, the axis skip interval should be less than 3", Element<Label>(axis + "WarningLabel").text);

            // A skip of 2 clears the warning, and the unparsed tick count 2.5 leaves 5 in place,
            // as the final check shows.
            Run("set " + axis + "axisLabelSkipInterval 2", "set " + axis + "axisNumTicks 2.5");
            Assert.False(Shown(axis + "Warning"));
        }
        Assert.Equal((5, 2, 5, 2), (Chart.xAxis.AxisNumTicks, Chart.xAxis.AxisLabelSkipInterval, Chart.yAxis.AxisNumTicks, Chart.yAxis.AxisLabelSkipInterval));
    }

    [Fact]
    public void DisplayAndConnectTogglesShowAndJoinASeries()
    {
        Run("set DataInputTextField 1,2\\n3,4", "click PlotDataButton", "click DisplaySeries0");
        Assert.False(Chart.lineSeries[0].visible);
        Run("click DisplaySeries0", "click ConnectData0Toggle");
        Assert.True(Chart.lineSeries[0].visible);
        Assert.False(Chart.lineSeries[0].hideLines);
        Run("click PlotDataButton");
        Assert.True(Chart.lineSeries[0].hideLines);
    }

    [Fact]
    public void FitShowsEachTypesEquationAndCurve()
    {
        // Each column pair is one series that its fit type matches exactly: y = 2x + 1, y = 3·2^x,
        // y = 2x³ and y = 2x² + 3x + 1. The power series starts at x = 1 because the power fit
        // takes the logarithm of x, and ln 0 is not finite.
        Run("set DataInputTextField 0,1,0,3,1,2,0,1\\n1,3,1,6,2,16,1,6\\n2,5,2,12,3,54,2,15\\n3,7,3,24,4,128,3,28", "click PlotDataButton");
        Run("click FitSeries0Toggle", "set FitType1 Exponential", "click FitSeries1Toggle");
        Run("set FitType2 Power", "click FitSeries2Toggle", "set FitType3 Quadratic", "click FitSeries3Toggle");

        Assert.Equal("y = 2.0000x + 1.0000", Element<TextField>("Line0Label").text);
        Assert.Equal("y = (3.0000)(2.0000^x)", Element<TextField>("Line1Label").text);
        Assert.Equal("y = (2.0000) x^3.0000", Element<TextField>("Line2Label").text);
        Assert.Equal("y = 2.0000x² + 3.0000x + 1.0000", Element<TextField>("Line3Label").text);
        // Series 5 is the fit of series 0, drawn at that series' x values, so an exact straight
        // line gives back the same points.
        Assert.Equal("(0,1) (1,3) (2,5) (3,7)", Points(5));
        Assert.False(Chart.lineSeries[5].hideLines);

        Run("set FitType0 Quadratic");
        // Refitting a straight line as a quadratic solves the x² coefficient to about zero, so its
        // rounded text may carry a minus sign.
        Assert.Matches(@"^y = -?0\.0000x² \+ 2\.0000x \+ 1\.0000$", Element<TextField>("Line0Label").text);

        Run("click FitSeries0Toggle");
        Assert.False(Shown("Line0Label") || Chart.lineSeries[5].visible);
        Run("click DisplaySeries1");
        Assert.False(Chart.lineSeries[6].visible);
    }

    [Fact]
    public void PrintGraphSavesAPngAndCountsOnlySavedGraphs()
    {
        string png = Path.Combine(folder, "g.png");
        // Empty lines cancel the first and third dialogs, so only the second click saves.
        // graphfile is the number of saved graphs plus one: it is still Graph1.png after the
        // cancelled first click and becomes Graph2.png after one save.
        Answer("", png, "");
        Run("click PrintGraphButton");
        Assert.Empty(Directory.GetFiles(folder));

        Run("click PrintGraphButton");
        Assert.Equal("Graph1.png", scene.graphfile);
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4));
        Assert.Equal(png, Element<Label>("GraphNameLabel").text);

        Run("click PrintGraphButton");
        Assert.Equal("Graph2.png", scene.graphfile);
    }

    [Fact]
    public void PrintDataSavesEachShownSeriesInRange()
    {
        // saved with a '.' decimal point, as plotting reads it, whatever the culture
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Run("set DataInputTextField 1.5,2,2,20,3,30\\n3,4,4,40,5,50\\n5,6,6,60,7,70", "click PlotDataButton");
        // Hiding series 2 and capping x at 4 leaves (1.5,2) and (3,4) of series 0 and (2,20) and
        // (4,40) of series 1. Each of these two shown series gets its own dialog, answered a and
        // then b.
        Run("click DisplaySeries2", "set XAxisMaxTextField 4");
        string a = Path.Combine(folder, "a.txt"), b = Path.Combine(folder, "b.txt");
        Answer(a, b, "", b);
        Run("click PrintDataButton");
        Assert.Equal(new[] { "1.5, 2", "3, 4" }, File.ReadAllLines(a));
        Assert.Equal(new[] { "2, 20", "4, 40" }, File.ReadAllLines(b));
        Assert.Equal(b, Element<Label>("DataNameLabel").text);

        // the first dialog is cancelled, so only series 1 is written again
        File.Delete(b);
        Run("click PrintDataButton");
        Assert.Equal(new[] { "2, 20", "4, 40" }, File.ReadAllLines(b));
        // Only a.txt and b.txt exist, so the hidden series 2 got no file.
        Assert.Equal(2, Directory.GetFiles(folder).Length);
    }
}
