/*
 * Drives a graphing screen built with UI Toolkit. Start looks up the named panels, buttons and
 * fields in the UI document, hides the option panels and wires each control to a handler. ReadData
 * parses comma-separated x,y pairs from the text box or from a file into up to five series in
 * originalData. It widens the axis limits to cover them and keeps those limits as fallback
 * originals. PlotData then copies into seriesData only the points inside the current limits and
 * asks graph to redraw, and every axis-limit handler repeats that filtering. Save and load buttons
 * run SimpleFileBrowser dialogs in coroutines to capture the graph through ss, write visible
 * series as text, or put a chosen path into readFileTextField, which switches ReadData to file
 * input.
 */
using System.Collections.Generic;
using System.Collections;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UIElements;
using SimpleFileBrowser;

public class UIControl : MonoBehaviour
{
    public UIDocument UIDocument;
    public GameObject UIDoc;
    public TakeScreenshotAndSave ss;
    public Graph graph;

    public Button dataButton;
    public Button titleButton;
    public Button xAxisButton;
    public Button yAxisButton;

    public VisualElement inputDataWindow;
    public VisualElement titleDataWindow;
    public VisualElement xAxisFormatWindow;
    public VisualElement yAxisFormatWindow;
    public VisualElement root;
    /// <summary>
    /// Per-series arrays use indexes 0 to 4. Start fills the control arrays with standalone
    /// placeholder controls, and ReadData replaces them with the matching elements found in the
    /// document.
    /// </summary>
    public VisualElement[] seriesWindow;
    public VisualElement displayPrint;
    public VisualElement XWarning;
    public VisualElement YWarning;

    public Button plotDataButton;
    public Button printGraphButton;
    public Button printDataButton;
    public Button openFileButton;

    public TextField dataTextField;
    public TextField readFileTextField;
    public TextField titleTextField;
    public Toggle[] connectDataToggle;
    public Toggle[] displayDataToggle;
    public Toggle[] fitDataToggle;
    public TextField xAxisLabel;
    public TextField yAxisLabel;
    public TextField xAxisMin;
    public TextField yAxisMin;
    public TextField xAxisMax;
    public TextField yAxisMax;
    public TextField xAxisNumTicks;
    public TextField yAxisNumTicks;
    public TextField xAxisLabelSkipInt;
    public TextField yAxisLabelSkipInt;

    public Label graphNameLabel;
    public Label dataNameLabel;
    public Label XWarningLabel;
    public Label YWarningLabel;
    public TextField[] lineLabel;
    public DropdownField[] fitDataType;

    public RenderTexture renderTex;
    /// <summary>
    /// Holds the points inside the current axis limits, one list per series. PlotData clears and
    /// refills it from originalData on every replot, and PrintData writes from it, so saved files
    /// hold only points within the limits.
    /// </summary>
    public List<Vector2>[] seriesData;
    /// <summary>
    /// Holds every parsed point per series and stays unchanged while the limits change, so widening
    /// a limit brings filtered points back.
    /// </summary>
    public List<Vector2>[] originalData;

    Vector2 point;

    public string saveGraphFileName;
    public string saveDataFileName;

    public string desktoppath;
    public string graphfile;
    public string datafile;

    /// <summary>
    /// Shared scratch values: x and y hold the pair being parsed, and number is the out target of
    /// every float parse in this class, so its value matters only right after the TryParse that set
    /// it.
    /// </summary>
    float x, y, number;
    /// <summary>
    /// Limits found by the last ReadData; an axis-limit field that is left empty or does not parse
    /// falls back to these.
    /// </summary>
    float origminx;
    float origminy;
    float origmaxx;
    float origmaxy;
    /// <summary>
    /// Current plot limits used by PlotData's filter. Because ReadData restarts them at 0 and 1,
    /// every loaded range includes the span from 0 to 1.
    /// </summary>
    public float minx = 0;
    public float miny = 0;
    public float maxx = 1;
    public float maxy = 1;

    /// <summary>
    /// Out target for both the tick-count and the skip-interval parses; it is passed to graph only
    /// when the parse succeeded.
    /// </summary>
    int numticks;
    /// <summary>
    /// Numbers the default graph file name. It grows only after a successful graph save, so the
    /// offered names go Graph1.png, Graph2.png and so on.
    /// </summary>
    int saveIndex;
    /// <summary>
    /// True when readFileTextField holds any text. ToggleReadFromFile sets it, and it picks
    /// ReadData's input source.
    /// </summary>
    bool readFromFileBool;

    void Start()
    {
        saveIndex = 1;

        // initalize 5 series on graph
        seriesData = new List<Vector2>[5];
        originalData = new List<Vector2>[5];
        seriesWindow = new VisualElement[5];
        connectDataToggle = new Toggle[5];
        displayDataToggle = new Toggle[5];
        fitDataToggle = new Toggle[5];
        lineLabel = new TextField[5];
        fitDataType = new DropdownField[5];
        // The placeholders let PlotData and the save coroutine read toggle values before any data
        // is loaded. They are not in the document, so each keeps its default until ReadData swaps
        // in the real controls.
        for (int i = 0; i < 5; i++) 
        {
            seriesData[i] = new List<Vector2>();
            originalData[i] = new List<Vector2>();
            displayDataToggle[i] = new Toggle();
            connectDataToggle[i] = new Toggle();
            fitDataToggle[i] = new Toggle();
            lineLabel[i] = new TextField();
            fitDataType[i] = new DropdownField();
        }

        // get root visual for UI
        root = UIDocument.GetComponent<UIDocument>().rootVisualElement;

        // assign buttons to options
        dataButton = root.Q<Button>("DataButton");
        titleButton = root.Q<Button>("TitleButton");
        xAxisButton = root.Q<Button>("XAxisButton");
        yAxisButton = root.Q<Button>("YAxisButton");
        printGraphButton = root.Q<Button>("PrintGraphButton");
        printDataButton = root.Q<Button>("PrintDataButton");
        openFileButton = root.Q<Button>("OpenFileButton");

        // assign options displays to options displays
        inputDataWindow = root.Q<VisualElement>("InputDataWindow");
        titleDataWindow = root.Q<VisualElement>("TitleDataWindow");
        xAxisFormatWindow = root.Q<VisualElement>("XaxisFormatWindow");
        yAxisFormatWindow = root.Q<VisualElement>("YaxisFormatWindow");

        // assign interactable UI elements to specific values
        plotDataButton = root.Q<Button>("PlotDataButton");
        dataTextField = root.Q<TextField>("DataInputTextField");
        readFileTextField = root.Q<TextField>("ReadFileTextField");
        titleTextField = root.Q<TextField>("TitleTextField");

        xAxisLabel = root.Q<TextField>("XaxisLabelTextField");
        xAxisMin = root.Q<TextField>("XAxisMinTextField");
        xAxisMax = root.Q<TextField>("XAxisMaxTextField");
        xAxisNumTicks = root.Q<TextField>("XaxisNumTicks");
        xAxisLabelSkipInt = root.Q<TextField>("XaxisLabelSkipInterval");

        yAxisLabel = root.Q<TextField>("YaxisLabelTextField");
        yAxisMin = root.Q<TextField>("YAxisMinTextField");
        yAxisMax = root.Q<TextField>("YAxisMaxTextField");
        yAxisNumTicks = root.Q<TextField>("YaxisNumTicks");
        yAxisLabelSkipInt = root.Q<TextField>("YaxisLabelSkipInterval");

        graphNameLabel = root.Q<Label>("GraphNameLabel");
        dataNameLabel = root.Q<Label>("DataNameLabel");
        XWarning = root.Q<VisualElement>("XWarning");
        YWarning = root.Q<VisualElement>("YWarning");
        XWarningLabel = root.Q<Label>("XWarningLabel");
        YWarningLabel = root.Q<Label>("YWarningLabel");

        // make all options displays initially invisible
        inputDataWindow.style.display = DisplayStyle.None;
        titleDataWindow.style.display = DisplayStyle.None;
        xAxisFormatWindow.style.display = DisplayStyle.None;
        yAxisFormatWindow.style.display = DisplayStyle.None;

        XWarning.style.display = DisplayStyle.None;
        YWarning.style.display = DisplayStyle.None;

        // button clicked events
        plotDataButton.RegisterCallback<ClickEvent>(_ => { ReadData(); });
        printGraphButton.RegisterCallback<ClickEvent>(_ => { PrintGraph(); });
        printDataButton.RegisterCallback<ClickEvent>(_ => { PrintData(); });
        openFileButton.RegisterCallback<ClickEvent>(_ => { OpenFile(); });

        dataButton.RegisterCallback<ClickEvent>(_ => { ShowDataInputWindow(); });
        titleButton.RegisterCallback<ClickEvent>(_ => { ShowTitleFormatWindow(); });
        xAxisButton.RegisterCallback<ClickEvent>(_ => { ShowXAxisFormatWindow(); });
        yAxisButton.RegisterCallback<ClickEvent>(_ => { ShowYAxisFormatWindow(); });

        // text field change events
        titleTextField.RegisterCallback<ChangeEvent<string>>(_ => { SetTitle();});
        // Picking a file in the load dialog writes its path here, and this change event is what
        // switches ReadData to file input. Clearing the field switches it back to the text box.
        readFileTextField.RegisterCallback<ChangeEvent<string>>(_ => { ToggleReadFromFile();});

        xAxisLabel.RegisterCallback<ChangeEvent<string>>(_ => { SetXAxisLabel(); });
        yAxisLabel.RegisterCallback<ChangeEvent<string>>(_ => { SetYAxisLabel(); });
        xAxisMin.RegisterCallback<ChangeEvent<string>>(_ => { SetXAxisMin(); });
        xAxisMax.RegisterCallback<ChangeEvent<string>>(_ => { SetXAxisMax(); });
        xAxisNumTicks.RegisterCallback<ChangeEvent<string>>(_ => { SetXAxisNumTicks(); });
        xAxisLabelSkipInt.RegisterCallback<ChangeEvent<string>>(_ => { SetXAxisLabelSkipInt(); });
        yAxisMin.RegisterCallback<ChangeEvent<string>>(_ => { SetYAxisMin(); });
        yAxisMax.RegisterCallback<ChangeEvent<string>>(_ => { SetYAxisMax(); });
        yAxisNumTicks.RegisterCallback<ChangeEvent<string>>(_ => { SetYAxisNumTicks(); });
        yAxisLabelSkipInt.RegisterCallback<ChangeEvent<string>>(_ => { SetYAxisLabelSkipInt(); });

        // Leaves the data input panel showing at start.
        ShowDataInputWindow();
    }

    /// <summary>
    /// Each of the four Show methods shows one option panel and hides the other three, so exactly
    /// one is visible after any call.
    /// </summary>
    public void ShowDataInputWindow()
    {
        inputDataWindow.style.display = DisplayStyle.Flex;
        titleDataWindow.style.display = DisplayStyle.None;
        xAxisFormatWindow.style.display = DisplayStyle.None;
        yAxisFormatWindow.style.display = DisplayStyle.None;
    }

    public void ShowTitleFormatWindow()
    {
        inputDataWindow.style.display = DisplayStyle.None;
        titleDataWindow.style.display = DisplayStyle.Flex;
        xAxisFormatWindow.style.display = DisplayStyle.None;
        yAxisFormatWindow.style.display = DisplayStyle.None;
    }

    public void ShowXAxisFormatWindow()
    {
        inputDataWindow.style.display = DisplayStyle.None;
        titleDataWindow.style.display = DisplayStyle.None;
        xAxisFormatWindow.style.display = DisplayStyle.Flex;
        yAxisFormatWindow.style.display = DisplayStyle.None;
    }

    public void ShowYAxisFormatWindow()
    {
        inputDataWindow.style.display = DisplayStyle.None;
        titleDataWindow.style.display = DisplayStyle.None;
        xAxisFormatWindow.style.display = DisplayStyle.None;
        yAxisFormatWindow.style.display = DisplayStyle.Flex;
    }

    // Plot Data into graph from text box
    void ReadData()
    {
        // Clearing the fields can raise their change events, so the limit setters may replot with
        // the previous load's original limits. The limits are then reset here, before parsing, so
        // nothing carries over. For example, points with x from 5 to 10 and y from -2 to 0.5 end
        // with x limits 0 to 10 and y limits -2 to 1.
        ResetAllTextFields();
        minx = 0;
        miny = 0;
        maxx = 1;
        maxy = 1;

        // Only the stored points are cleared here, because PlotData rebuilds seriesData. Each
        // series panel and line label is hidden, and a panel is shown again only when its series
        // gets a point.
        for (int i = 0; i < 5; i++)
        {
            originalData[i].Clear();
            seriesWindow[i] = root.Q<VisualElement>("Series" + i.ToString() + "Window");
            displayDataToggle[i] = root.Q<Toggle>("DisplaySeries" + i.ToString());
            connectDataToggle[i] = root.Q<Toggle>("ConnectData" + i.ToString() + "Toggle");
            fitDataToggle[i] = root.Q<Toggle>("FitSeries" + i.ToString() + "Toggle");
            fitDataType[i] = root.Q<DropdownField>("FitType" + i.ToString());
            lineLabel[i] = root.Q <TextField>("Line" + i.ToString() + "Label");
            lineLabel[i].style.display = DisplayStyle.None;
            seriesWindow[i].style.display = DisplayStyle.None;
        }

        // Each toggle passes its own value and series index to graph. The fit toggle also sends
        // the dropdown's selected index as the fit type, and changing the dropdown refits through
        // FitDataGraph.
        displayDataToggle[0].RegisterCallback<ClickEvent>(_ => { graph.DisplayDataOnGraph(displayDataToggle[0].value, 0); });
        connectDataToggle[0].RegisterCallback<ClickEvent>(_ => { graph.ConnectData(connectDataToggle[0].value, 0); });
        fitDataToggle[0].RegisterCallback<ClickEvent>(_ => { graph.FitData(fitDataToggle[0].value, 0, fitDataType[0].index); });
        fitDataType[0].RegisterValueChangedCallback(FitDataGraph);

        displayDataToggle[1].RegisterCallback<ClickEvent>(_ => { graph.DisplayDataOnGraph(displayDataToggle[1].value, 1); });
        connectDataToggle[1].RegisterCallback<ClickEvent>(_ => { graph.ConnectData(connectDataToggle[1].value, 1); });
        fitDataToggle[1].RegisterCallback<ClickEvent>(_ => { graph.FitData(fitDataToggle[1].value, 1, fitDataType[1].index); });
        fitDataType[1].RegisterValueChangedCallback(FitDataGraph);

        displayDataToggle[2].RegisterCallback<ClickEvent>(_ => { graph.DisplayDataOnGraph(displayDataToggle[2].value, 2); });
        connectDataToggle[2].RegisterCallback<ClickEvent>(_ => { graph.ConnectData(connectDataToggle[2].value, 2); });
        fitDataToggle[2].RegisterCallback<ClickEvent>(_ => { graph.FitData(fitDataToggle[2].value, 2, fitDataType[2].index); });
        fitDataType[2].RegisterValueChangedCallback(FitDataGraph);

        displayDataToggle[3].RegisterCallback<ClickEvent>(_ => { graph.DisplayDataOnGraph(displayDataToggle[3].value, 3); });
        connectDataToggle[3].RegisterCallback<ClickEvent>(_ => { graph.ConnectData(connectDataToggle[3].value, 3); });
        fitDataToggle[3].RegisterCallback<ClickEvent>(_ => { graph.FitData(fitDataToggle[3].value, 3, fitDataType[3].index); });
        fitDataType[3].RegisterValueChangedCallback(FitDataGraph);

        displayDataToggle[4].RegisterCallback<ClickEvent>(_ => { graph.DisplayDataOnGraph(displayDataToggle[4].value, 4); });
        connectDataToggle[4].RegisterCallback<ClickEvent>(_ => { graph.ConnectData(connectDataToggle[4].value, 4); });
        fitDataToggle[4].RegisterCallback<ClickEvent>(_ => { graph.FitData(fitDataToggle[4].value, 4, fitDataType[4].index); });
        fitDataType[4].RegisterValueChangedCallback(FitDataGraph);

        // The text box is used unless readFileTextField holds text, as tracked by
        // ToggleReadFromFile.
        if (readFromFileBool == false) 
        {
            if (dataTextField != null)
            {
                // Lines are split on newline only. A trailing carriage return is still accepted
                // because NumberStyles.Float allows leading and trailing white space, which also
                // lets "1, 2" parse.
                string[] lines = dataTextField.text.Split('\n');
                foreach (string s in lines)
                {
                    string[] vectorData = s.Split(',');

                    // Columns are read two at a time, and with five series the loop ends before i
                    // reaches 10.
                    for (int i = 0; i < vectorData.Length && i / 2 < originalData.Length; i += 2)
                    {
                        // A trailing odd column has no partner, so it is skipped. For example,
                        // "1,2,3" adds only (1,2). A pair with a value that does not parse, such as
                        // a header, is skipped too.
                        if (i + 1 < vectorData.Length)
                        {
                            if (float.TryParse(vectorData[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                x = number;
                            }
                            else
                            {
                                // A skipped pair adds nothing and leaves the limits alone, while
                                // later pairs on the same line still go to their own series.
                                continue;
                            }

                            if (float.TryParse(vectorData[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                y = number;
                            }
                            else
                            {
                                continue;
                            }

                            // The limits only grow, so after all lines they span every accepted
                            // point plus the 0 to 1 starting range.
                            if (x < minx)
                            {
                                minx = x;
                            }

                            if (y < miny)
                            {
                                miny = y;
                            }

                            if (x > maxx)
                            {
                                maxx = x;
                            }

                            if (y > maxy)
                            {
                                maxy = y;
                            }

                            point = new Vector2(x, y);
                            // Column pair i goes to series i / 2. For example, the line "1,2,3,4"
                            // adds (1,2) to series 0 and (3,4) to series 1, so each column pair is
                            // one series across all lines. Pairs past the fifth series are skipped.
                            originalData[i / 2].Add(point);
                            seriesWindow[i / 2].style.display = DisplayStyle.Flex;
                            // Turning a series' display toggle on marks it for drawing in PlotData
                            // and for saving in PrintData.
                            displayDataToggle[i / 2].value = true;
                        }
                    }
                }

                // Graph gets the found limits before PlotData filters and redraws with them.
                graph.SetXAxisMin(minx);
                graph.SetYAxisMin(miny);
                graph.SetYAxisMax(maxy);
                graph.SetXAxisMax(maxx);

                // These are saved as the fallback for axis-limit fields that are later cleared or
                // hold text that does not parse.
                origminx = minx;
                origminy = miny;
                origmaxx = maxx;
                origmaxy = maxy;

                PlotData();
            }
        }
        else 
        {
            Debug.Log("Reading from File");
            if (readFileTextField.text != null)
            {
                // File.ReadAllLines splits on both \r\n and \n, so no carriage returns reach the
                // parse. From here on, the steps match the text-box branch.
                string[] lines = File.ReadAllLines(readFileTextField.text);
                foreach (string s in lines)
                {
                    string[] vectorData = s.Split(',');

                    for (int i = 0; i < vectorData.Length && i / 2 < originalData.Length; i += 2)
                    {
                        if (i + 1 < vectorData.Length)
                        {
                            if (float.TryParse(vectorData[i], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                x = number;
                            }
                            else
                            {
                                continue;
                            }

                            if (float.TryParse(vectorData[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                            {
                                y = number;
                            }
                            else
                            {
                                continue;
                            }

                            if (x < minx)
                            {
                                minx = x;
                            }

                            if (y < miny)
                            {
                                miny = y;
                            }

                            if (x > maxx)
                            {
                                maxx = x;
                            }

                            if (y > maxy)
                            {
                                maxy = y;
                            }

                            point = new Vector2(x, y);
                            // The mapping from column pair to series is the same as in the
                            // text-box branch.
                            originalData[i / 2].Add(point);
                            seriesWindow[i / 2].style.display = DisplayStyle.Flex;
                            displayDataToggle[i / 2].value = true;
                        }
                    }
                }

                graph.SetXAxisMin(minx);
                graph.SetYAxisMin(miny);
                graph.SetYAxisMax(maxy);
                graph.SetXAxisMax(maxx);

                origminx = minx;
                origminy = miny;
                origmaxx = maxx;
                origmaxy = maxy;

                PlotData();
            }
        }
    }

    /// <summary>
    /// Rebuilds seriesData from originalData using the current limits, then redraws. Each
    /// axis-limit setter calls this, so a new limit takes effect at once.
    /// </summary>
    void PlotData()
    {
        // clear current data
        for (int i = 0; i < originalData.Length; i++)
        {
            seriesData[i].Clear();

            if (originalData[i] != null)
            {
                for (int j = 0; j < originalData[i].Count; j++)
                {
                    point = originalData[i][j];

                    // add data that is within the indexed region
                    if (point.x >= minx && point.x <= maxx && point.y >= miny && point.y <= maxy)
                    {
                        seriesData[i].Add(point);
                    }
                }
            }
        }
        // The graph is redrawn first, and then each series is shown or hidden according to its
        // display toggle.
        graph.DisplayGraph();
        for (int i = 0; i < originalData.Length; i++) 
        {
            graph.DisplayDataOnGraph(displayDataToggle[i].value, i);
        }
    }

    // functions built based off SimpleFileBrowser asset
    void PrintGraph()
    {
        // FileBrowser settings are shared by the three dialogs in this class, so each one sets its
        // own filters before opening.
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Images", ".jpg", ".png"));
        FileBrowser.SetDefaultFilter(".txt");
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        FileBrowser.AddQuickLink("Users", "C:\\Users", null);

        // The default name looks like Graph1.png, and the user may change it in the dialog.
        graphfile = "Graph" + saveIndex.ToString() + ".png";
        StartCoroutine(ShowSaveGraphCoroutine());
    }

    IEnumerator ShowSaveGraphCoroutine()
    {
        // The coroutine pauses here until the dialog closes. Success is false when the dialog is
        // cancelled.
        yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, graphfile, "Save As", "Save");

        Debug.Log(FileBrowser.Success);

        if (FileBrowser.Success)
        {
            for (int i = 0; i < FileBrowser.Result.Length; i++)
                Debug.Log(FileBrowser.Result[i]);

            // Only the first chosen path is used. It is set on ss before its screenshot method is
            // called, and saveIndex then advances the next default name.
            saveGraphFileName = FileBrowser.Result[0];
            ss.graphNameText = saveGraphFileName;
            ss.OnClickTakeScreenshotAndSaveButton();
            saveIndex++;
            graphNameLabel.text = saveGraphFileName;
        }
    }

    void PrintData()
    {
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Text Files", ".txt", ".csv"));
        FileBrowser.SetDefaultFilter(".txt");
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        FileBrowser.AddQuickLink("Users", "C:\\Users", null);

        StartCoroutine(ShowSaveDialogCoroutine());
    }

    /// <summary>
    /// Opens one save dialog after another, one for each series whose display toggle is on, in
    /// series order. Cancelling one skips only that series. Default names count from 1, so series
    /// index 0 is offered as Series1Data.txt.
    /// </summary>
    IEnumerator ShowSaveDialogCoroutine()
    {
        for(int i = 0; i < seriesData.Length; i++)
        {
            if (displayDataToggle[i].value == true)
            {
                datafile = "Series" + (i + 1).ToString() + "Data.txt";
                yield return FileBrowser.WaitForSaveDialog(FileBrowser.PickMode.Files, false, null, datafile, "Save As", "Save");

                if (FileBrowser.Success)
                {
                    saveDataFileName = FileBrowser.Result[0];
                    dataNameLabel.text = saveDataFileName;
                    StreamWriter writer = File.CreateText(saveDataFileName);
                    for (int j = 0; j < seriesData[i].Count; j++)
                    {
                        Vector2 dataPoint = seriesData[i][j];
                        // Each line is written as x, y in the invariant culture, for example "1.5,
                        // -2". ReadData parses this form back into series 0, since the space after
                        // the comma is allowed.
                        writer.WriteLine(dataPoint.x.ToString(CultureInfo.InvariantCulture) + ", " + dataPoint.y.ToString(CultureInfo.InvariantCulture));
                    }
                    writer.Close();
                }
            }
        }
    }

    void OpenFile()
    {
        FileBrowser.SetFilters(true, new FileBrowser.Filter("Text Files", ".txt", ".csv"));
        FileBrowser.SetDefaultFilter(".txt");
        FileBrowser.SetExcludedExtensions(".lnk", ".tmp", ".zip", ".rar", ".exe");
        FileBrowser.AddQuickLink("Users", "C:\\Users", null);

        StartCoroutine(ShowLoadDialogCoroutine());
    }

    IEnumerator ShowLoadDialogCoroutine()
    {
        // Multiple selection is allowed, but only the first chosen path is kept.
        yield return FileBrowser.WaitForLoadDialog(FileBrowser.PickMode.Files, true, null, null, "Load Files", "Load");

        Debug.Log(FileBrowser.Success);

        if (FileBrowser.Success)
        {
            for (int i = 0;  i < FileBrowser.Result.Length; i++)
                Debug.Log(FileBrowser.Result[i]);

            // Assigning value raises the field's change event, which runs ToggleReadFromFile and
            // switches the next ReadData to this file. The file is read only when the plot button
            // is pressed.
            readFileTextField.value = FileBrowser.Result[0];
        }
    }

    // Set axis parameters
    void SetTitle()
    {
        graph.SetTitle(titleTextField.text);
    }

    void SetXAxisLabel()
    {
        graph.SetXAxisLabel(xAxisLabel.text);
    }

    void SetYAxisLabel()
    {
        graph.SetYAxisLabel(yAxisLabel.text);
    }

    /// <summary>
    /// An empty or unparsable entry restores the limit found by the last load, so clearing the
    /// field undoes a manual limit. Either way the data are refiltered at once.
    /// </summary>
    void SetXAxisMin()
    {
        if (float.TryParse(xAxisMin.text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            graph.SetXAxisMin(number);
            minx = number;
        }
        else 
        {
            graph.SetXAxisMin(origminx);
            minx = origminx;
        }
        PlotData();
    }

    /// <summary>
    /// Mirrors SetXAxisMin for the y minimum, and the two maximum setters below follow the same
    /// pattern.
    /// </summary>
    void SetYAxisMin()
    {
        if (float.TryParse(yAxisMin.text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            graph.SetYAxisMin(number);
            miny = number;
        }
        else
        {
            graph.SetYAxisMin(origminy);
            miny = origminy;
        }
        PlotData();
    }

    void SetXAxisMax()
    {
        if (float.TryParse(xAxisMax.text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            graph.SetXAxisMax(number);
            maxx = number;
        }
        else
        {
            graph.SetXAxisMax(origmaxx);
            maxx = origmaxx;
        }
        PlotData();
    }

    void SetYAxisMax()
    {
        if (float.TryParse(yAxisMax.text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            graph.SetYAxisMax(number);
            maxy = number;
        }
        else
        {
            graph.SetYAxisMax(origmaxy);
            maxy = origmaxy;
        }
        PlotData();
    }

    /// <summary>
    /// Only a valid integer reaches graph. With NumberStyles.Float, "8" and "8.0" parse but "8.5"
    /// does not, and then the axis keeps its last tick count. The warning check reads the values
    /// stored in graph, so after a failed parse it reflects the previous setting.
    /// </summary>
    void SetXAxisNumTicks()
    {
        if (int.TryParse(xAxisNumTicks.text, NumberStyles.Float, CultureInfo.InvariantCulture, out numticks))
        {
            graph.SetXAxisNumTicks(numticks);
        }

        // AxisSkipInterval should be less than AxisNumTicks - 2
        // give warning so axis are visible
        if (graph.graph.xAxis.AxisLabelSkipInterval > graph.graph.xAxis.AxisNumTicks - 2 && graph.graph.xAxis.AxisNumTicks > 2) 
        {
            // For example, 6 ticks with a skip interval of 5 shows the warning with a limit of 4,
            // while 6 ticks with a skip interval of 3 hides it. With 2 or fewer ticks no warning
            // is shown.
            XWarning.style.display = DisplayStyle.Flex;
            XWarningLabel.text = "For axis ticks of " + graph.graph.xAxis.AxisNumTicks.ToString() + ", the axis skip interval should be less than " + (graph.graph.xAxis.AxisNumTicks - 2).ToString();
        }
        else 
        {
            XWarning.style.display = DisplayStyle.None;
        }
    }

    /// <summary>
    /// Same steps as SetXAxisNumTicks, for the y axis and its warning.
    /// </summary>
    void SetYAxisNumTicks()
    {
        if (int.TryParse(yAxisNumTicks.text, NumberStyles.Float, CultureInfo.InvariantCulture, out numticks))
        {
            graph.SetYAxisNumTicks(numticks);
        }

        // AxisSkipInterval should be less than AxisNumTicks - 2
        // give warning so axis are visible
        if (graph.graph.yAxis.AxisLabelSkipInterval > graph.graph.yAxis.AxisNumTicks - 2 && graph.graph.yAxis.AxisNumTicks > 2)
        {
            YWarning.style.display = DisplayStyle.Flex;
            YWarningLabel.text = "For axis ticks of " + graph.graph.yAxis.AxisNumTicks.ToString() + ", the axis skip interval should be less than " + (graph.graph.yAxis.AxisNumTicks - 2).ToString();
        }
        else 
        {
            YWarning.style.display = DisplayStyle.None;
        }
    }

    /// <summary>
    /// Uses the same parse and warning check as the tick-count setters, so changing either field
    /// re-evaluates the warning for that axis.
    /// </summary>
    void SetXAxisLabelSkipInt()
    {
        if (int.TryParse(xAxisLabelSkipInt.text, NumberStyles.Float, CultureInfo.InvariantCulture, out numticks))
        {
            graph.SetXAxisLabelSkipInt(numticks);
        }

        // AxisSkipInterval should be less than AxisNumTicks - 2
        // give warning so axis are visible
        if (graph.graph.xAxis.AxisLabelSkipInterval > graph.graph.xAxis.AxisNumTicks - 2 && graph.graph.xAxis.AxisNumTicks > 2)
        {
            XWarning.style.display = DisplayStyle.Flex;
            XWarningLabel.text = "For axis ticks of " + graph.graph.xAxis.AxisNumTicks.ToString() + ", the axis skip interval should be less than " + (graph.graph.xAxis.AxisNumTicks - 2).ToString();
        }
        else 
        {
            XWarning.style.display = DisplayStyle.None;
        }
    }

    void SetYAxisLabelSkipInt()
    {
        if (int.TryParse(yAxisLabelSkipInt.text, NumberStyles.Float, CultureInfo.InvariantCulture, out numticks))
        {
            graph.SetYAxisLabelSkipInt(numticks);
        }
        
        // AxisSkipInterval should be less than AxisNumTicks - 2
        // give warning so axis are visible
        if (graph.graph.yAxis.AxisLabelSkipInterval > graph.graph.yAxis.AxisNumTicks - 2 && graph.graph.yAxis.AxisNumTicks > 2)
        {
            YWarning.style.display = DisplayStyle.Flex;
            YWarningLabel.text = "For axis ticks of " + graph.graph.yAxis.AxisNumTicks.ToString() + ", the axis skip interval should be less than " + (graph.graph.yAxis.AxisNumTicks - 2).ToString();
        }
        else 
        {
            YWarning.style.display = DisplayStyle.None;
        }
    }

    /// <summary>
    /// Any non-empty text selects file input; the path itself is used only when ReadData runs.
    /// </summary>
    void ToggleReadFromFile()
    {
        if (readFileTextField.text == null || readFileTextField.text == "")
        {
            readFromFileBool = false;
        }
        else 
        {
            readFromFileBool = true;
        }
    }

    /// <summary>
    /// Each cleared field that held text raises its change event. The title and label setters then
    /// pass empty text to graph, and the limit setters restore the previous load's limits and
    /// replot. The tick setters fail to parse and only recheck the warnings. Only the connect
    /// toggles are turned off, while the display and fit toggles keep their states.
    /// </summary>
    void ResetAllTextFields() 
    {
        titleTextField.value = "";
        xAxisLabel.value = "";
        xAxisMin.value = "";
        xAxisMax.value = "";
        xAxisNumTicks.value = "";
        xAxisLabelSkipInt.value = "";

        yAxisLabel.value = "";
        yAxisMin.value = "";
        yAxisMax.value = "";
        yAxisNumTicks.value = "";
        yAxisLabelSkipInt.value = "";

        // On the first load these are still the placeholders from Start, because ReadData queries
        // the real toggles only after this call.
        connectDataToggle[0].value = false;
        connectDataToggle[1].value = false;
        connectDataToggle[2].value = false;
        connectDataToggle[3].value = false;
        connectDataToggle[4].value = false;
    }

    /// <summary>
    /// Shows or hides the fit equation for series i. The meaning of slope, intercept and coeff
    /// depends on the fit type chosen in that series' dropdown. An index outside 0 to 3 leaves the
    /// label shown with its previous text.
    /// </summary>
    public void SetLineLabel(bool value, int i, float slope, float intercept, float coeff)
    {
        if (value == true)
        {
            lineLabel[i].style.display = DisplayStyle.Flex;

            // linear function
            if (fitDataType[i].index == 0)
            {
                // Values print with four decimals and at least one integer digit. For example, a
                // slope of 2.5 and an intercept of -0.25 give "y = 2.5000x + -0.2500".
                lineLabel[i].value = "y = " + slope.ToString("#0.0000") + "x + " + intercept.ToString("#0.0000");
            }
            // exponential function
            else if (fitDataType[i].index == 1) 
            {
                lineLabel[i].value = "y = (" + intercept.ToString("#0.0000") + ")(" + slope.ToString("#0.0000") + "^x)";
            }
            // power function
            else if (fitDataType[i].index == 2)
            {
                lineLabel[i].value = "y = (" + intercept.ToString("#0.0000") + ") x^" + slope.ToString("#0.0000");
            }
            // quadratic function
            else if (fitDataType[i].index == 3)
            {
                // Here slope is the x² coefficient, intercept is the x coefficient and coeff is
                // the constant term.
                lineLabel[i].value = "y = " + slope.ToString("#0.0000") + "x² + " + intercept.ToString("#0.0000") + "x + " + coeff.ToString("#0.0000");
            }
        }
        else 
        {
            lineLabel[i].style.display = DisplayStyle.None;        
        }
    }

    /// <summary>
    /// Registered only on the five fit-type dropdowns, so currentTarget is one of them and IndexOf
    /// gives its series number, 0 to 4. The fit is redone with the new type, using that series'
    /// current fit toggle value.
    /// </summary>
    public void FitDataGraph(ChangeEvent<string> evt)
    {
        int seriesIndex = System.Array.IndexOf(fitDataType, evt.currentTarget);
        graph.FitData(fitDataToggle[seriesIndex].value, seriesIndex, fitDataType[seriesIndex].index);
    }
}
