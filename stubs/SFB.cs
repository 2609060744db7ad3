// Stand-in for the standalone file browser package (SFB): a console dialog that prints its title and
// takes the chosen path as the host's next input line; an empty line cancels.
using System;
using UnityEngine;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string SaveFilePanel(string title, string directory, string defaultName, string extension)
        {
            return Ask(title + " (" + defaultName + "." + extension + ")");
        }

        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            string path = Ask(title);
            return path == string.Empty ? new string[0] : new[] { path };
        }

        static string Ask(string title)
        {
            Console.WriteLine("File dialog: " + title);
            return (Host.In.ReadLine() ?? string.Empty).Trim();
        }
    }
}
