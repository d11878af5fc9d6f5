// Stand-in for the SimpleFileBrowser asset, which can't be had here: the dialog is a console prompt.
// It writes its title and the offered file name, and the next line of standard input is the chosen
// path; an empty line or the end of input cancels. Filters and quick links have nothing to act on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace SimpleFileBrowser
{
    public static class FileBrowser
    {
        public enum PickMode
        {
            Files,
            Folders,
            FilesAndFolders
        }

        public class Filter
        {
            public Filter(string name, params string[] extensions)
            {
            }
        }

        public static bool Success;
        public static string[] Result;

        static List<string> excludedExtensions = new List<string>();

        public static void SetFilters(bool showAllFilesFilter, params Filter[] filters)
        {
        }

        public static void SetDefaultFilter(string defaultFilter)
        {
        }

        public static void SetExcludedExtensions(params string[] excludedExtensions)
        {
            FileBrowser.excludedExtensions = new List<string>(excludedExtensions);
        }

        public static void AddQuickLink(string name, string path, object icon)
        {
        }

        public static IEnumerator WaitForSaveDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string saveButtonText)
        {
            Prompt(title, initialFilename);
            yield break;
        }

        /// <summary>
        /// Also refuses a path that does not exist, a folder when only files are picked, or a path whose
        /// extension is excluded.
        /// </summary>
        public static IEnumerator WaitForLoadDialog(PickMode pickMode, bool allowMultiSelection, string initialPath, string initialFilename, string title, string loadButtonText)
        {
            Prompt(title, initialFilename);
            if (Success && (!(pickMode == PickMode.Files ? File.Exists(Result[0]) : Path.Exists(Result[0])) || excludedExtensions.Contains(Path.GetExtension(Result[0]).ToLowerInvariant())))
            {
                Console.WriteLine("Refused: " + Result[0]);
                Success = false;
            }
            yield break;
        }

        static void Prompt(string title, string initialFilename)
        {
            Console.WriteLine(title + " [" + initialFilename + "]: ");
            string path = Console.ReadLine();
            Success = !string.IsNullOrEmpty(path);
            Result = Success ? new[] { path } : new string[0];
        }
    }
}
