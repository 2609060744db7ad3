// Stand-in for the UI.Dialogs package (uDialog and its notification panel): nothing is drawn; a
// notification or dialog prints its icon, title and text on standard output and is kept for the tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Dialogs
{
    public enum eIconType { None, Information, Warning, Error, Question }
    public enum eThemeImageSet { SharpEdges, RoundedEdges }
    public enum eOutlineMode { None, Outline, Shadow }
    public enum eTextEffect { None, Outline, Shadow }

    public class uDialog : MonoBehaviour
    {
        /// <summary>Every dialog shown, in order.</summary>
        public static readonly List<uDialog> Shown = new List<uDialog>();

        public eIconType Icon;
        public string TitleText = string.Empty;
        public string ContentText = string.Empty;

        public static uDialog NewDialog(string prefabName)
        {
            return new GameObject(prefabName).AddComponent<uDialog>();
        }

        void Start()
        {
            Shown.Add(this);
            Console.WriteLine("Dialog [" + Icon + "] " + TitleText + ": " + ContentText);
        }

        /// <summary>
        /// Most setters here ignore their arguments and just return the dialog for chaining,
        /// whereas the package's setters change how the dialog looks or behaves; SetTitleText also
        /// ignores hideTitle.
        /// </summary>
        public uDialog SetThemeImageSet(eThemeImageSet set) { return this; }
        public uDialog SetColorScheme(string scheme) { return this; }
        public uDialog SetOutlineMode(eOutlineMode mode) { return this; }
        public uDialog SetContentText(string text) { ContentText = text; return this; }
        public uDialog SetContentTextEffect(eTextEffect effect) { return this; }
        public uDialog SetContentFontSize(int min, int max) { return this; }
        public uDialog SetButtonFontSize(int min, int max) { return this; }
        public uDialog SetButtonSize(int width, int height) { return this; }
        public uDialog SetTitleText(string text, bool hideTitle) { TitleText = text; return this; }
        public uDialog SetDimensions(int width, int height) { return this; }
        public uDialog SetAllowDragging(bool allow, bool onlyTitle) { return this; }
        public uDialog SetResizeable(bool horizontal, bool vertical, bool keepRatio) { return this; }
        public uDialog SetMinSize(int width, int height) { return this; }
        public uDialog SetDestroyAfterClose(bool destroy) { return this; }
        public uDialog SetCloseWhenAnyButtonClicked(bool close) { return this; }
    }

    public class uDialog_NotificationPanel : MonoBehaviour
    {
        /// <summary>Every notification added, as "[icon] text".</summary>
        public readonly List<string> Notifications = new List<string>();

        public void AddNotification(string text, eIconType icon)
        {
            string line = "[" + icon + "] " + text;
            Notifications.Add(line);
            Console.WriteLine("Notification " + line);
        }
    }
}
