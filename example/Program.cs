using System;
using System.IO;
using UnityEngine;
using UnityEngine.UIElements;

/// <summary>
/// Does the engine's part: builds the scene, starts it, and passes typed commands to its UI.
/// </summary>
public static class Program
{
    /// <summary>
    /// One GameObject with the view, the Graph on its chart, the screenshot component and UIControl,
    /// wired as the scene would wire them, then started.
    /// </summary>
    public static UIControl BuildScene()
    {
        GameObject scene = new GameObject();
        UIDocument document = scene.AddComponent<UIDocument>();
        document.uxmlPath = Path.Combine(AppContext.BaseDirectory, "GraphUI.uxml");
        Graph graph = scene.AddComponent<Graph>();
        graph.graph = new WMG_Axis_Graph();
        UIControl uiControl = scene.AddComponent<UIControl>();
        uiControl.UIDocument = document;
        uiControl.UIDoc = scene;
        uiControl.ss = scene.AddComponent<TakeScreenshotAndSave>();
        uiControl.graph = graph;
        graph.uiControl = uiControl;
        scene.SendMessage("Start");
        return uiControl;
    }

    /// <summary>
    /// "click NAME" clicks an element; "set NAME VALUE" sets a text field (\n is a line break, no
    /// VALUE clears it) or picks a dropdown's choice.
    /// </summary>
    public static void Run(UIControl uiControl, string command)
    {
        string[] words = command.Split(' ', 3);
        VisualElement element = words.Length > 1 ? uiControl.root.Q<VisualElement>(words[1]) : null;
        if (words[0] == "click" && element != null)
        {
            element.SendEvent(new ClickEvent());
        }
        else if (words[0] == "set" && element is BaseField<string> field)
        {
            field.value = words.Length > 2 ? words[2].Replace("\\n", "\n") : "";
        }
        else
        {
            Console.WriteLine("Use: click NAME, or set NAME VALUE");
        }
    }

    static void Main()
    {
        UIControl uiControl = BuildScene();
        Show(uiControl);
        string command;
        while ((command = Console.ReadLine()) != null)
        {
            Run(uiControl, command);
            Show(uiControl);
        }
    }

    static void Show(UIControl uiControl)
    {
        Console.Write(uiControl.graph.graph);
        Show(uiControl.root);
        Console.WriteLine();
    }

    // each shown label or text field with text, toggle that is on, and dropdown
    static void Show(VisualElement parent)
    {
        foreach (VisualElement element in parent.Children())
        {
            if (element.style.display == DisplayStyle.None)
            {
                continue;
            }
            string text = element is Label label ? label.text : element is TextField field ? field.text : null;
            if (element is DropdownField dropdown)
            {
                text = dropdown.value;
            }
            else if (element is Toggle toggle && toggle.value)
            {
                text = "on";
            }
            if (!string.IsNullOrEmpty(text))
            {
                Console.WriteLine(element.name + ": " + text.Replace("\n", "\\n"));
            }
            Show(element);
        }
    }
}
