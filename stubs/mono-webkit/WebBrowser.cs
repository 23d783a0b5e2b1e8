// Stand-in renderer for Mono's System.Windows.Forms.WebBrowser (Debian's Mono has no browser engine). Mono
// loads it from the assembly mono-webkit when MONO_BROWSER_ENGINE=webkit is set. It loads each page through
// the Internet Explorer stand-in's window and raises the load events; it draws nothing. Members that Mono
// never calls throw NotSupportedException.
using System;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;
using SHDocVw;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        private readonly InternetExplorerClass ieWindow = new InternetExplorerClass(false);
        private readonly WebDocument webDocument;

        public WebBrowser()
        {
            webDocument = new WebDocument(ieWindow);
        }

        public bool Initialized { get; private set; }

        public IDocument Document
        {
            get { return (ieWindow.Document == null) ? null : webDocument; }
        }

        public INavigation Navigation
        {
            get { return this; }
        }

        /// <summary>
        /// Only stored: local pages still load while Offline is true.
        /// </summary>
        public bool Offline { get; set; }

        /// <summary>
        /// Only marks the browser ready: handle, width and height are ignored and no view is made.
        /// </summary>
        public bool Load(IntPtr handle, int width, int height)
        {
            Initialized = true;
            return true;
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void FocusIn(FocusOption focus)
        {
        }

        public void FocusOut()
        {
        }

        public void Resize(int width, int height)
        {
        }

        public void Shutdown()
        {
        }

        /// <summary>Raises the load events around one load of the window.</summary>
        private void LoadPage(string sUrl, Action loadAction)
        {
            // All three events are raised on the caller's thread before Go, Back, Forward or
            // Reload returns, where an engine raises them later as the page loads;
            // ProgressChanged, StatusChanged, NavigationRequested and the other events are never
            // raised.
            if (LoadStarted != null)
            {
                LoadStarted(this, new LoadStartedEventArgs(sUrl, ""));
            }
            loadAction();
            if (LoadCommited != null)
            {
                LoadCommited(this, new LoadCommitedEventArgs(ieWindow.LocationURL));
            }
            if (LoadFinished != null)
            {
                LoadFinished(this, new LoadFinishedEventArgs(ieWindow.LocationURL));
            }
        }

        public void Go(string url)
        {
            LoadPage(url, () => ieWindow.Navigate(url, null));
        }

        public void Go(string url, LoadFlags flags)
        {
            // flags is ignored, so options such as bypassing the cache have no effect.
            Go(url);
        }

        public bool Back()
        {
            bool bCanGoBack = CanGoBack;
            if (bCanGoBack)
            {
                // LoadStarted gets the URL being left, not the one gone back to, which is known
                // only after GoBack.
                LoadPage(ieWindow.LocationURL, ieWindow.GoBack);
            }
            return bCanGoBack;
        }

        public bool Forward()
        {
            bool bCanGoForward = CanGoForward;
            if (bCanGoForward)
            {
                // As in Back, LoadStarted gets the URL being left, not the one gone forward to.
                LoadPage(ieWindow.LocationURL, ieWindow.GoForward);
            }
            return bCanGoForward;
        }

        public void Reload()
        {
            LoadPage(ieWindow.LocationURL, ieWindow.Refresh);
        }

        public void Reload(ReloadOption option)
        {
            // option is ignored; each reload reads the page afresh anyway.
            Reload();
        }

        public void Stop()
        {
            ieWindow.Stop();
        }

        public bool CanGoBack
        {
            get { return ieWindow.CanGoBack; }
        }

        public bool CanGoForward
        {
            get { return ieWindow.CanGoForward; }
        }

        public int HistoryCount { get { throw new NotSupportedException(); } }
        public IWindow Window { get { throw new NotSupportedException(); } }
        public void Go(int index) { throw new NotSupportedException(); }
        public void Go(int index, bool relative) { throw new NotSupportedException(); }
        public void Home() { throw new NotSupportedException(); }
        public void ExecuteScript(string script) { throw new NotSupportedException(); }
        public void Render(byte[] data) { throw new NotSupportedException(); }
        public void Render(string html) { throw new NotSupportedException(); }
        public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }

        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event LoadFinishedEventHandler LoadFinished;
        public event AlertEventHandler Alert;
        public event ContextMenuEventHandler ContextMenuShown;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event EventHandler Focus;
        public event NodeEventHandler KeyDown;
        public event NodeEventHandler KeyPress;
        public event NodeEventHandler KeyUp;
        public event NodeEventHandler MouseClick;
        public event NodeEventHandler MouseDoubleClick;
        public event NodeEventHandler MouseDown;
        public event NodeEventHandler MouseEnter;
        public event NodeEventHandler MouseLeave;
        public event NodeEventHandler MouseMove;
        public event NodeEventHandler MouseUp;
        public event NavigationRequestedEventHandler NavigationRequested;
        public event ProgressChangedEventHandler ProgressChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event StatusChangedEventHandler StatusChanged;
    }

    /// <summary>The page of the window, whichever is loaded now: its URL and title.</summary>
    public class WebDocument : IDocument
    {
        private readonly InternetExplorerClass ieWindow;

        internal WebDocument(InternetExplorerClass ieOwner)
        {
            ieWindow = ieOwner;
        }

        public string Url
        {
            get { return ieWindow.LocationURL; }
        }

        public string Title
        {
            get { return ((mshtml.HTMLDocumentClass)ieWindow.Document).title; }
            // Setting the title throws here, so the page's title can't be changed through this
            // document.
            set { throw new NotSupportedException(); }
        }

        public IElement Active { get { throw new NotSupportedException(); } }
        public string ActiveLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElementCollection Anchors { get { throw new NotSupportedException(); } }
        public IElementCollection Applets { get { throw new NotSupportedException(); } }
        public string BackColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Background { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElement Body { get { throw new NotSupportedException(); } }
        public string Charset { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public string Cookie { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IDocumentType DocType { get { throw new NotSupportedException(); } }
        public IElement DocumentElement { get { throw new NotSupportedException(); } }
        public string Domain { get { throw new NotSupportedException(); } }
        public string ForeColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElementCollection Forms { get { throw new NotSupportedException(); } }
        public IElementCollection Images { get { throw new NotSupportedException(); } }
        public IDOMImplementation Implementation { get { throw new NotSupportedException(); } }
        public string LinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IElementCollection Links { get { throw new NotSupportedException(); } }
        public IStylesheetList Stylesheets { get { throw new NotSupportedException(); } }
        public string VisitedLinkColor { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IWindow Window { get { throw new NotSupportedException(); } }
        public event EventHandler LoadStopped { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public IAttribute CreateAttribute(string name) { throw new NotSupportedException(); }
        public IElement CreateElement(string tagName) { throw new NotSupportedException(); }
        public IElement GetElement(int x, int y) { throw new NotSupportedException(); }
        public IElement GetElementById(string id) { throw new NotSupportedException(); }
        public IElementCollection GetElementsByTagName(string id) { throw new NotSupportedException(); }
        public string InvokeScript(string script) { throw new NotSupportedException(); }
        public void Write(string text) { throw new NotSupportedException(); }
        public IntPtr AccessibleObject { get { throw new NotSupportedException(); } }
        public IAttributeCollection Attributes { get { throw new NotSupportedException(); } }
        public INodeList ChildNodes { get { throw new NotSupportedException(); } }
        public INode FirstChild { get { throw new NotSupportedException(); } }
        public INode LastChild { get { throw new NotSupportedException(); } }
        public string LocalName { get { throw new NotSupportedException(); } }
        public INode Next { get { throw new NotSupportedException(); } }
        public IDocument Owner { get { throw new NotSupportedException(); } }
        public INode Parent { get { throw new NotSupportedException(); } }
        public INode Previous { get { throw new NotSupportedException(); } }
        public NodeType Type { get { throw new NotSupportedException(); } }
        public string Value { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public event NodeEventHandler Click { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler DoubleClick { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler KeyDown { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler KeyPress { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler KeyUp { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseDown { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseEnter { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseLeave { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseMove { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseOver { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler MouseUp { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler OnBlur { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public event NodeEventHandler OnFocus { add { throw new NotSupportedException(); } remove { throw new NotSupportedException(); } }
        public INode AppendChild(INode child) { throw new NotSupportedException(); }
        public void AttachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
        public void AttachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
        public void DetachEventHandler(string eventName, Delegate handler) { throw new NotSupportedException(); }
        public void DetachEventHandler(string eventName, EventHandler handler) { throw new NotSupportedException(); }
        public void FireEvent(string eventName) { throw new NotSupportedException(); }
        public INode InsertBefore(INode newChild, INode refChild) { throw new NotSupportedException(); }
        public INode RemoveChild(INode child) { throw new NotSupportedException(); }
        public INode ReplaceChild(INode newChild, INode oldChild) { throw new NotSupportedException(); }
    }
}
