// Stand-in for Internet Explorer (mshtml): the document of a stand-in window, its element collections and
// its script window. The page is an AngleSharp DOM; scripts run with Jint. It is not IE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Jint;
using SHDocVw;

namespace mshtml
{
    public class HTMLDocumentClass : HTMLDocument, IHTMLDocument4
    {
        private readonly Dictionary<IElement, HTMLElementClass> htElements = new Dictionary<IElement, HTMLElementClass>();
        private readonly HTMLWindow2Class htmlWindow;
        private IHTMLElement htmlActiveElement;
        private Engine jsEngine;
        internal readonly InternetExplorerClass ieBrowser;
        private readonly IDocument domDocument;

        internal HTMLDocumentClass(InternetExplorerClass ieOwner, string sUrl, string sHtml)
        {
            ieBrowser = ieOwner;
            url = sUrl;
            domDocument = new HtmlParser().ParseDocument(sHtml);
            htmlWindow = new HTMLWindow2Class(this);
        }

        internal string url { get; private set; }

        public string title
        {
            get { return domDocument.Title ?? ""; }
        }

        public IHTMLElementCollection all
        {
            get { return Collect(domDocument.QuerySelectorAll("*")); }
        }

        public IHTMLElement body
        {
            get { return Wrap(domDocument.Body); }
        }

        internal IHTMLElement documentElement
        {
            get { return Wrap(domDocument.DocumentElement); }
        }

        public IHTMLElement activeElement
        {
            get { return htmlActiveElement ?? body; }
            internal set { htmlActiveElement = value; }
        }

        public IHTMLElementCollection links
        {
            get { return Collect(domDocument.QuerySelectorAll("a[href], area[href]")); }
        }

        public object Script
        {
            get { return htmlWindow; }
        }

        public HTMLWindow2 parentWindow
        {
            get { return htmlWindow; }
        }

        public IHTMLElement getElementById(string v)
        {
            return Wrap(domDocument.GetElementById(v));
        }

        public IHTMLElementCollection getElementsByTagName(string v)
        {
            return Collect(domDocument.GetElementsByTagName(v));
        }

        public bool execCommand(string cmdID, bool showUI, object value)
        {
            switch (cmdID.ToLowerInvariant())
            {
                case "refresh":
                    ieBrowser.Refresh();
                    return true;
                case "stop":
                    ieBrowser.Stop();
                    return true;
                default:
                    return false;
            }
        }

        public object open(string url, object name, object features, object replace)
        {
            InternetExplorerClass ieWindow = new InternetExplorerClass();
            ieWindow.Navigate(new Uri(new Uri(this.url), url).AbsoluteUri, null);
            return ((HTMLDocumentClass)ieWindow.Document).parentWindow;
        }

        public object CreateEventObject(ref object pvarEventObject)
        {
            // Gives a plain object with no event properties, where IE returns an event object; the
            // argument is ignored.
            return new object();
        }

        public bool FireEvent(string bstrEventName, ref object pvarEventObject)
        {
            // Runs only the body's handler attribute of that name, such as onclick, and ignores
            // the event object, where IE fires the event at the document itself; a missing handler
            // counts as not cancelled.
            string sHandler = (domDocument.Body == null) ? null : domDocument.Body.GetAttribute(bstrEventName);
            return (sHandler == null) || !false.Equals(RunHandler(sHandler));
        }

        /// <summary>Runs a script with window and document bound to this page.</summary>
        internal object RunScript(string sCode)
        {
            if (jsEngine == null)
            {
                jsEngine = new Engine();
                jsEngine.SetValue("window", htmlWindow);
                jsEngine.SetValue("document", this);
            }
            return jsEngine.Evaluate(sCode).ToObject();
        }

        /// <summary>Runs the body of an event handler attribute; false means the default action is cancelled.</summary>
        internal object RunHandler(string sHandler)
        {
            return RunScript("(function(){" + sHandler + "\n})()");
        }

        /// <summary>The one wrapper of an element; ShellWindows lets other threads read this page too.</summary>
        internal HTMLElementClass Wrap(IElement domElement)
        {
            if (domElement == null)
            {
                return null;
            }
            HTMLElementClass htmlElement;
            lock (htElements)
            {
                if (!htElements.TryGetValue(domElement, out htmlElement))
                {
                    htmlElement = HTMLElementClass.Create(this, domElement);
                    htElements[domElement] = htmlElement;
                }
            }
            return htmlElement;
        }

        internal IHTMLElementCollection Collect(IEnumerable<IElement> domElements)
        {
            return new HTMLElementCollectionClass(domElements.Select(Wrap).ToList());
        }
    }

    /// <summary>A snapshot of elements in document order.</summary>
    public class HTMLElementCollectionClass : IHTMLElementCollection
    {
        /// <summary>
        /// Unlike IE's collections, which are live, later changes to the page never show in this
        /// list.
        /// </summary>
        private readonly List<HTMLElementClass> alElements;

        internal HTMLElementCollectionClass(List<HTMLElementClass> alItems)
        {
            alElements = alItems;
        }

        public int length
        {
            get { return alElements.Count; }
        }

        /// <summary>By position when name is a number, else the index-th element whose id or name is name.</summary>
        public object item(object name, object index)
        {
            // With a string name and no index, Convert.ToInt32 of null gives 0, so only the first
            // match comes back, where IE returns a collection of all matches when there are
            // several.
            int iIndex = Convert.ToInt32(index);
            List<HTMLElementClass> alMatches = alElements;
            if (!(name is int))
            {
                string sName = Convert.ToString(name);
                alMatches = alElements.FindAll(e => (e.domElement.Id == sName) || (e.domElement.GetAttribute("name") == sName));
            }
            else
            {
                iIndex = (int)name;
            }
            return (iIndex < alMatches.Count) ? alMatches[iIndex] : null;
        }

        public IEnumerator GetEnumerator()
        {
            return alElements.GetEnumerator();
        }
    }

    /// <summary>The script window of a page.</summary>
    public class HTMLWindow2Class : HTMLWindow2
    {
        private readonly HTMLDocumentClass htmlDocument;

        internal HTMLWindow2Class(HTMLDocumentClass htmlOwner)
        {
            htmlDocument = htmlOwner;
        }

        public object execScript(string code, string language)
        {
            // The language is ignored: any code runs as JavaScript in Jint, where IE also runs
            // VBScript.
            return htmlDocument.RunScript(code);
        }
    }
}
