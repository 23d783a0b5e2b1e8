// Stand-in for Internet Explorer (SHDocVw): a browser window that loads file: and local http pages
// and parses them with AngleSharp. It stands in for the interop types that the drivers call; it is not IE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using mshtml;

[assembly: InternalsVisibleTo("mono-webkit")]

namespace SHDocVw
{
    public enum tagREADYSTATE
    {
        READYSTATE_UNINITIALIZED = 0,
        READYSTATE_LOADING = 1,
        READYSTATE_LOADED = 2,
        READYSTATE_INTERACTIVE = 3,
        READYSTATE_COMPLETE = 4
    }

    public enum OLECMDID
    {
        OLECMDID_SAVEAS = 4
    }

    public enum OLECMDEXECOPT
    {
        OLECMDEXECOPT_DODEFAULT = 0,
        OLECMDEXECOPT_PROMPTUSER = 1,
        OLECMDEXECOPT_DONTPROMPTUSER = 2
    }

    public interface IWebBrowser2
    {
        object Document { get; }
    }

    public interface InternetExplorer : IWebBrowser2
    {
        string LocationURL { get; }
        string LocationName { get; }
        tagREADYSTATE ReadyState { get; }
        bool Busy { get; }
        bool Visible { get; set; }
        int HWND { get; }
        void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers);
        void GoBack();
        void GoForward();
        void Refresh();
        void Stop();
        void Quit();
        void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut);
    }

    [ComImport, Guid("9BA05972-F6A8-11CF-A442-00A0C90A8F39"), CoClass(typeof(ShellWindowsClass))]
    public interface ShellWindows : IEnumerable
    {
    }

    /// <summary>
    /// The stand-in windows that are open in this process.
    /// </summary>
    public class ShellWindowsClass : ShellWindows
    {
        public IEnumerator GetEnumerator()
        {
            return InternetExplorerClass.GetOpenWindows().GetEnumerator();
        }
    }

    /// <summary>
    /// A browser window, or the browser of a frame; pages load synchronously.
    /// </summary>
    public class InternetExplorerClass : InternetExplorer
    {
        private static readonly List<InternetExplorerClass> alOpenWindows = new List<InternetExplorerClass>();
        private static int iNextHwnd = 0x10010;
        private readonly List<string[]> alHistory = new List<string[]>();
        private int iHistoryIndex = -1;
        private HTMLDocumentClass htmlDocument;

        public InternetExplorerClass() : this(true)
        {
        }

        internal InternetExplorerClass(bool bWindow)
        {
            lock (alOpenWindows)
            {
                // HWND is a number from a counter, not the handle of any real window.
                HWND = iNextHwnd++;
                if (bWindow)
                {
                    alOpenWindows.Add(this);
                }
            }
        }

        internal static InternetExplorerClass[] GetOpenWindows()
        {
            lock (alOpenWindows)
            {
                return alOpenWindows.ToArray();
            }
        }

        public object Document
        {
            get { return htmlDocument; }
        }

        public string LocationURL
        {
            get { return (htmlDocument == null) ? "" : htmlDocument.url; }
        }

        public string LocationName
        {
            get { return (htmlDocument == null) ? "" : (htmlDocument.title.Length > 0 ? htmlDocument.title : htmlDocument.url); }
        }

        public tagREADYSTATE ReadyState
        {
            get { return (htmlDocument == null) ? tagREADYSTATE.READYSTATE_UNINITIALIZED : tagREADYSTATE.READYSTATE_COMPLETE; }
        }

        public bool Busy
        {
            // Always false, and ReadyState is COMPLETE as soon as any page has loaded, because
            // Navigate returns only after the page is parsed; IE loads in the background.
            get { return false; }
        }

        /// <summary>
        /// Only stored: no window is ever shown.
        /// </summary>
        public bool Visible { get; set; }

        public int HWND { get; private set; }

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            // Only URL is used: Flags, TargetFrameName, PostData and Headers are ignored, so this
            // never posts, while IE sends PostData as a POST.
            Navigate((string)URL, null);
        }

        internal void Navigate(string sUrl, string sPostData)
        {
            alHistory.RemoveRange(iHistoryIndex + 1, alHistory.Count - iHistoryIndex - 1);
            alHistory.Add(new string[] { sUrl, sPostData });
            iHistoryIndex = alHistory.Count - 1;
            Refresh();
        }

        internal bool CanGoBack
        {
            get { return iHistoryIndex > 0; }
        }

        internal bool CanGoForward
        {
            get { return iHistoryIndex < alHistory.Count - 1; }
        }

        public void GoBack()
        {
            if (CanGoBack)
            {
                iHistoryIndex--;
                Refresh();
            }
        }

        public void GoForward()
        {
            if (CanGoForward)
            {
                iHistoryIndex++;
                Refresh();
            }
        }

        public void Refresh()
        {
            string sUrl = alHistory[iHistoryIndex][0];
            string sHtml;
            try
            {
                sHtml = Load(ref sUrl, alHistory[iHistoryIndex][1]);
            }
            catch (Exception)
            {
                sHtml = "<html><head><title>This page can't be displayed</title></head><body>This page can't be displayed</body></html>";
                sUrl = "res://ieframe.dll/dnserror.htm#" + sUrl;
            }
            htmlDocument = new HTMLDocumentClass(this, sUrl, sHtml);
        }

        private static string Load(ref string sUrl, string sPostData)
        {
            Uri uri = new Uri(sUrl);
            if (uri.IsFile)
            {
                return File.ReadAllText(uri.LocalPath);
            }
            if (!uri.IsLoopback)
            {
                throw new WebException("The stand-in loads only local pages: " + sUrl);
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Proxy = null;
            if (sPostData != null)
            {
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                using (StreamWriter writer = new StreamWriter(request.GetRequestStream()))
                {
                    writer.Write(sPostData);
                }
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                sUrl = response.ResponseUri.AbsoluteUri;
                return reader.ReadToEnd();
            }
        }

        public void Stop()
        {
            // pages load synchronously: nothing is under way when Stop is called
        }

        public void Quit()
        {
            lock (alOpenWindows)
            {
                alOpenWindows.Remove(this);
            }
        }

        public void ExecWB(OLECMDID cmdID, OLECMDEXECOPT cmdexecopt, ref object pvaIn, ref object pvaOut)
        {
            // Any other command does nothing, and cmdexecopt is ignored, so Save As never prompts
            // the user even when PROMPTUSER is asked for.
            if (cmdID == OLECMDID.OLECMDID_SAVEAS)
            {
                File.WriteAllText((string)pvaIn, htmlDocument.documentElement.outerHTML);
            }
        }
    }
}
