/*
 * Drives an Internet Explorer instance through its COM automation interfaces: it navigates, waits
 * for pages to load, finds and clicks elements, fills inputs and drop boxes, submits forms,
 * scrapes text and file links, works inside frames and other IE windows, and downloads files. Most
 * DOM methods read the live document from ieMain.Document and walk its all collection, matching
 * tag names and substrings of outerHTML, innerHTML or innerText. Click and submit methods first
 * record the browser address and then hand it, with the element, to the WaitForPageFor helpers.
 * Those helpers call WaitForPage and, on a timeout, either reload the page or repeat the click or
 * submit. WaitForPage shares the bWaitTimerCanceled flag with a timer callback that runs on
 * another thread. Each step writes a timestamped element to the shared XmlTextWriter whenever one
 * has been supplied.
 */
using System;
using System.Collections;
using SHDocVw;
using mshtml;
using System.Timers;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml;
using System.Net;


namespace ObveRo
{
/// <summary>
/// Wrapper that exposes Internet Explorer.
/// </summary>
public class IeDriver
{
#region Constants
/// <summary>
/// Element name given to every entry that WriteCaptureLogMessage writes, so a reader of the capture
/// log can select all driver messages by this one tag.
/// </summary>
private const string IED_LOG_MESSAGE = "IedMessage";
/// <summary>
/// Fixed location of the activity file. WriteActivityFile only creates this file and never rewrites
/// it, so a newer message appears only after the existing file has been removed.
/// </summary>
private const string IED_ACTIVITY_FILE = @"c:\norrimex\ecs\ObveRoActivity.ccs";
/// <summary>
/// Element name of the single entry that each newly created activity file holds.
/// </summary>
private const string IED_ACTIVITY_MESSAGE = "ActMessage";
#endregion
#region PrivateData
/// <summary>
/// The browser that every method acts on. A constructor sets it once, and the methods then read
/// Document, ReadyState, Busy and LocationURL from it.
/// </summary>
protected InternetExplorer ieMain;
/// <summary>
/// Shared capture log; null turns logging off. It is handed on to IeDriver objects created for
/// other windows, so several drivers can write into one stream. That sharing is why
/// WriteCaptureLogMessage locks on it.
/// </summary>
public XmlTextWriter IedXmlCaptureWriter;
/// <summary>
/// OnCancelTimer sets this to true on a timer thread, and the wait loops poll it on the calling
/// thread. The wait methods reset it to false after a cancel so that the next wait starts
/// uncancelled.
/// </summary>
bool bWaitTimerCanceled = false;
/// <summary>
/// Command group passed by reference to IOleCommandTarget.Exec in ViewSource, Find and
/// InternetOptions. The command ids sent with it come from MiscCommandTarget.
/// </summary>
private Guid cmdGuid = new Guid("ED016940-BD5B-11CF-BA4E-00C04FD70816");
#endregion
#region Construction and Destruction
/// <summary>
/// Starts a new Internet Explorer instance through COM. No capture writer is set, so nothing is
/// logged until InitializeCaptureLog supplies one. Whether the window shows is left to MakeVisible.
/// </summary>
public IeDriver()
{
  ieMain = new InternetExplorerClass();
}

/// <summary>
/// Wraps a browser that is already running. GetIeDriverObjectByTitle and
/// GetIeBrowserInterfaceByMessage use this so a window found among the shell windows can be driven
/// and logged to the same writer.
/// </summary>
public IeDriver(InternetExplorer ieBrowser, XmlTextWriter XmlCaptureWriter)
{
  ieMain = ieBrowser;
  IedXmlCaptureWriter = XmlCaptureWriter;
}

~IeDriver()
{
}

/// <summary>
/// Sets or replaces the writer after construction. Passing null turns logging off, because
/// WriteCaptureLogMessage returns early on null.
/// </summary>
public void InitializeCaptureLog(XmlTextWriter XmlCaptureWriter)
{
  IedXmlCaptureWriter = XmlCaptureWriter;
}

/// <summary>
/// Appends one element holding the local long time in square brackets followed by the message. The
/// writer is flushed after each entry, so the text reaches the underlying stream even when the run
/// stops partway.
/// </summary>
public void WriteCaptureLogMessage(String szLogMessage, int iMode)
{
  // Without a writer the call returns silently, so callers never have to check whether logging is
  // enabled.
  if (IedXmlCaptureWriter == null) { return; }
  String TimeStamp = "[" + System.DateTime.Now.ToLongTimeString() + "] ";
  // Timer callbacks, the calling thread and other drivers sharing this writer can log at the same
  // moment. Locking on the writer keeps each element whole.
  lock (IedXmlCaptureWriter)
  {
    IedXmlCaptureWriter.WriteElementString(IED_LOG_MESSAGE, TimeStamp + szLogMessage);
    // Flushing inside the lock keeps the element and its flush together, so another thread cannot
    // slip output in between.
    IedXmlCaptureWriter.Flush();
  }
}
/// <summary>
/// Gives an outside observer a one-line status: it writes one indented element into a newly created
/// file.
/// </summary>
public void WriteActivityFile(String szMessage)
{
  // The file is created only when it is missing. If it already exists the message is dropped, so
  // the first message written stays until the file is removed.
  if (File.Exists(IED_ACTIVITY_FILE) == false)
  {
    // A null encoding makes XmlTextWriter write UTF-8 without an encoding attribute.
    XmlTextWriter XmlActivityWriter = new XmlTextWriter(IED_ACTIVITY_FILE, null);
    XmlActivityWriter.Formatting = Formatting.Indented;
    XmlActivityWriter.WriteElementString(IED_ACTIVITY_MESSAGE, szMessage);
    // Closing the writer releases the file so that an outside reader can open or delete it.
    XmlActivityWriter.Close();
  }
}
#endregion

#region OLE COM Interface Definitions
/// <summary>
/// COM interop declaration of the command-target interface, identified by its interface id.
/// ViewSource, Find and InternetOptions cast the document to this type. The methods must stay in
/// COM vtable order, so QueryStatus has to remain declared before Exec.
/// </summary>
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("b722bccb-4e68-101b-a2bc-00aa00404770")]
public interface IOleCommandTarget
  {
    void QueryStatus(ref Guid pguidCmdGroup, uint cCmds,  [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OLECMD[] prgCmds, ref OLECMDTEXT CmdText);
   /// <summary>
   /// pvaIn and pvaOut are passed by reference as object, so callers must supply object variables
   /// and not literals.
   /// </summary>
   void Exec(ref Guid pguidCmdGroup, uint nCmdId, uint nCmdExecOpt, ref object pvaIn, ref object pvaOut);
  }

/// <summary>
/// Command ids sent as nCmdId alongside cmdGuid. The numbers have meaning only within that command
/// group.
/// </summary>
private enum MiscCommandTarget
{
    Find = 1,
    ViewSource = 2,
    Options = 3
}

/// <summary>
/// Interop layout of one command entry as QueryStatus expects it: a command id followed by its
/// status flags.
/// </summary>
public struct OLECMD
{
    public uint cmdID;
    public uint cmdf;
}

/// <summary>
/// Sequential Unicode layout, so the text field marshals as wide characters in the order the native
/// structure defines.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
public struct OLECMDTEXT
{
    public uint cmdtextf;
    public uint cwActual;
    public uint cwBuf;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst=100)]
    public char rgwz;
}
#endregion

#region Hidden Non-Interface Members
/// <summary>
/// Returns the top-level window handle that IE reports for this browser, for callers that work with
/// the window through native APIs.
/// </summary>
public int GetIeHandle()
{
   return ieMain.HWND;
}
#endregion

#region IE Command Elements
/// <summary>
/// Closes the browser window this driver controls. CheckForAndCloseNewIeWindow and its variants use
/// the same Quit call on other windows.
/// </summary>
public void Quit()
  {
    ieMain.Quit();
  }

/// <summary>
/// Stops any navigation or download in progress. The recovery helpers call it just before Refresh
/// so that the stalled load is halted before a reload starts.
/// </summary>
public void Stop()
  {
    ieMain.Stop();
  }


/// <summary>
/// Starts a reload and, when bWait is set, blocks in WaitForPage. Without waiting it returns true
/// at once. It returns false only when the 60 second cancel timer ended the wait.
/// </summary>
public bool Refresh(bool bWait)
  {
    bool bResult = true;
    // Refresh returns as soon as the reload is requested; completion is observed only through
    // WaitForPage.
    ieMain.Refresh();
    if (bWait)
    {
      bResult = WaitForPage();
    }
    return bResult;
  }

/// <summary>
/// Steps back in history. The result follows the same rules as Refresh: true without waiting,
/// otherwise the WaitForPage result.
/// </summary>
public bool GoBack(bool bWait)
  {
    bool bResult = true;
    ieMain.GoBack();
    if (bWait)
    {
      bResult = WaitForPage();
    }
    return bResult;
  }

/// <summary>
/// Steps forward in history, with the same waiting and result rules as GoBack.
/// </summary>
public bool GoForward(bool bWait)
  {
    bool bResult = true;
    ieMain.GoForward();
    if (bWait)
    {
      bResult = WaitForPage();
    }
    return bResult;
  }

/// <summary>
/// Current address as IE reports it. Click and submit methods take a snapshot of it before acting,
/// so that the recovery helpers can tell whether navigation happened.
/// </summary>
public string GetLocationUrl()
  {
    return (ieMain.LocationURL);
  }

/// <summary>
/// Title-like name of the current location. The window lookups match against this value rather than
/// against the address.
/// </summary>
public string GetLocationName()
  {
    return (ieMain.LocationName);
  }

/// <summary>
/// Shows or hides the browser window; automation continues either way.
/// </summary>
public void MakeVisible(bool Visible)
  {
    ieMain.Visible = Visible;
  }

/// <summary>
/// Flag values accepted by Navigate2. Navigation in this class always passes the zero default, so
/// none of these flags are set.
/// </summary>
public enum BrowserNavConstants
{
    navOpenInNewWindow = 0x1,
    navNoHistory = 0x2,
    navNoReadFromCache = 0x4,
    navNoWriteToCache = 0x8,
    navAllowAutosearch = 0x10,
    navBrowserBar = 0x20,
    navHyperlink = 0x40,
    navEnforceRestricted = 0x80,
    navNewWindowsManaged = 0x100,
    navUntrustedForDownload = 0x200,
    navTrustedForActiveX = 0x400,
    navOpenInNewTab = 0x800,
    navOpenBackgroundTab = 0x1000,
    navKeepWordWheelText = 0x2000
}
#endregion

#region Navigation
/// <summary>
/// Navigates and, when asked, waits; then checks that the address IE reports starts with the
/// requested one. Returns false on a wait timeout, and also when the final address does not begin
/// with sUrl, as after a redirect to another site.
/// </summary>
public bool NavigateToUrl(string sUrl, bool bWait)
  {
    
    WriteCaptureLogMessage("IE Driver method NavigateToUrl() accessed", 0);
    // The result starts as true so that a call without waiting is judged only by the address check
    // below.
    bool bResult = true;	
    string sLocationUrl = "";
    string sLocationName = "";
    // Missing.Value tells COM to treat the optional frame name, post data and headers arguments as
    // omitted.
    object sMissing = System.Reflection.Missing.Value;
    object objTarget = sUrl;
	object flags;
	// default(BrowserNavConstants) is zero, boxed as the enum type, so no navigation flags are
	// sent.
	flags = default(BrowserNavConstants);
    WriteCaptureLogMessage("Attempting to access URL '" + sUrl + "'", 0);

    // Navigate2 takes every argument by reference as object, which is why the URL and flags were
    // first boxed into locals.
    ieMain.Navigate2(ref objTarget, ref flags, ref sMissing, ref sMissing, ref sMissing);
	
	
    // When the caller does not wait, the address read below may still belong to the previous page,
    // so the prefix check can fail even though navigation is under way.
    if (bWait)
    {
      bResult = WaitForPage();
    }
    // The address and name are read after the optional wait, so they describe whatever page IE
    // holds at this moment.
    sLocationUrl = GetLocationUrl();
    sLocationName = GetLocationName();
    WriteCaptureLogMessage("Current location URL is '" + sLocationUrl + "'", 0);
    WriteCaptureLogMessage("Current location name is '" + sLocationName + "'", 0);
    // The address check runs only when the wait succeeded. A timed-out wait keeps false and logs
    // the timeout instead.
    if (bResult)
    {
      // Ordinal, case-sensitive prefix test. A requested address that IE reports with an added
      // trailing slash or query string still matches. An address differing in case, path or host
      // does not.
      if (sLocationUrl.StartsWith(sUrl) )
	  {
        WriteCaptureLogMessage ("URL Match",0);
	  }
      else 
	  {
        WriteCaptureLogMessage("Could not retrieve proper URL",0);
	    bResult = false;
	  }
    }
    else
    {
      WriteCaptureLogMessage("WaitForPage() timed out for NavigateToUrl()", 0);
    }
    WriteCaptureLogMessage("IE Driver method NavigateToUrl() complete",0);
    return bResult;
  }

/// <summary>
/// Navigation without waiting and without any check of the resulting address. The log lines are its
/// only output.
/// </summary>
public void NavigateToUrl(string sUrl)
{
    object sMissing = System.Reflection.Missing.Value;
    object objTarget = sUrl;
    // Same boxed zero flags and omitted optional arguments as the waiting overload.
    object flags = default(BrowserNavConstants);
    WriteCaptureLogMessage("IE Driver method simple NavigateToUrl() accessed", 0);
    WriteCaptureLogMessage("Attempting to access URL '" + sUrl + "'", 0);
    ieMain.Navigate2(ref objTarget, ref flags, ref sMissing, ref sMissing, ref sMissing);
    WriteCaptureLogMessage("IE Driver method simple NavigateToUrl() complete", 0);
}
#endregion

#region Web Browser Document Interface

/// <summary>
/// Calls the document's open method with the given string as its first argument and nulls for the
/// name and features. The WaitForPage result is discarded, so the caller gets no timeout signal.
/// </summary>
public void OpenUrl(string sUrlToOpen, bool bWait)
  {
	object Url = null;
	object Name = null;
	object Features = null;
    // The as cast gives null when the current document is not an HTML document, and the next line
    // then throws NullReferenceException.
    HTMLDocument doc = ieMain.Document as HTMLDocument;
    doc.open(sUrlToOpen, Url, Name, Features);

    if (bWait)
    {
      WaitForPage();
    }
  }

/// <summary>
/// Uses the same timer arrangement as WaitForPage but returns nothing, so a caller cannot tell a
/// completed load from the 60 second cancel.
/// </summary>
public void WaitForPageLoad()
  {
    WriteCaptureLogMessage("IE Driver method WaitForPageLoad() accessed", 0);
    // WaitTimer fires every 5 seconds (AutoReset is true by default) to log progress and write the
    // activity file while the loop below spins.
    System.Timers.Timer WaitTimer = new System.Timers.Timer();
    WaitTimer.Elapsed += new ElapsedEventHandler(OnWaitTimer);
    WaitTimer.Interval = 5000;
    WaitTimer.Start();

    // CancelTimer fires once after 60 seconds and sets bWaitTimerCanceled. That flag is the only
    // way out of the loop when the page never finishes.
    System.Timers.Timer CancelTimer = new System.Timers.Timer();
    CancelTimer.Elapsed += new ElapsedEventHandler(OnCancelTimer);
    CancelTimer.Interval = 60000;
    CancelTimer.AutoReset = false;
    CancelTimer.Start();

    // Busy-polls the COM properties without sleeping. The page counts as loaded only when
    // ReadyState is COMPLETE and Busy is false at the same check.
    while (((ieMain.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE) || ieMain.Busy) && (bWaitTimerCanceled == false))
    {
    }
    // Both timers are stopped first. Then the flag is cleared, so that a cancel raised during this
    // wait does not end the next one at once.
    WaitTimer.Stop();
    CancelTimer.Stop();
    bWaitTimerCanceled = false;
    WriteCaptureLogMessage("IE Driver method WaitForPageLoad() complete", 0);
  }

/// <summary>
/// Blocks until IE reports ready, or until 60 seconds pass. Returns true on load and false on
/// timeout. Every click, submit, navigate and refresh that is given bWait comes through here,
/// directly or through a recovery helper.
/// </summary>
public bool WaitForPage()
  {
    WriteCaptureLogMessage("IE Driver method WaitForPage() accessed", 0);
    // Progress timer: logs and writes the activity file every 5 seconds while the page is loading.
    System.Timers.Timer WaitTimer = new System.Timers.Timer();
    WaitTimer.Elapsed += new ElapsedEventHandler(OnWaitTimer);
    WaitTimer.Interval = 5000;
    WaitTimer.Start();

    // One-shot 60 second timeout. AutoReset false means it fires only once per wait.
    System.Timers.Timer CancelTimer = new System.Timers.Timer();
    CancelTimer.Elapsed += new ElapsedEventHandler(OnCancelTimer);
    CancelTimer.Interval = 60000;
    CancelTimer.AutoReset = false;
    CancelTimer.Start();

    // A page that is already ready skips the loop and returns true at once. The cancel flag is
    // checked only while waiting.
    while ((ieMain.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE) || ieMain.Busy)
    {
       // OnCancelTimer writes this flag on a thread-pool thread, and the loop re-reads it on every
       // spin.
       if (bWaitTimerCanceled == true)
       {
          WaitTimer.Stop();
          CancelTimer.Stop();
          // Clearing the flag before returning keeps one timeout from cancelling the following
          // wait.
          bWaitTimerCanceled = false;
          WriteCaptureLogMessage("IE Driver method WaitForPage() canceled", 0);
          return false;
       }
    }
    WaitTimer.Stop();
    CancelTimer.Stop();
    WriteCaptureLogMessage("IE Driver method WaitForPage() complete", 0);
    return true;
  }

/// <summary>
/// Runs on a thread-pool thread every 5 seconds during a wait. The log entry goes through the lock
/// on the writer, while the activity message is stored only if no activity file exists yet.
/// </summary>
private void OnWaitTimer(Object oSender, ElapsedEventArgs argElapsedEvent)
	{
       WriteCaptureLogMessage("Waiting for page to load/refresh ...",0);
       WriteActivityFile( "Web page loading" );
	}

/// <summary>
/// One-shot timeout handler. Setting bWaitTimerCanceled is what makes WaitForPage return false and
/// WaitForPageLoad stop.
/// </summary>
private void OnCancelTimer(Object oSender, ElapsedEventArgs argElapsedEvent)
	{
      WriteCaptureLogMessage("Could not load the web page",0);
      WriteActivityFile("Web page not loading, aborting wait operation");
	  bWaitTimerCanceled = true;
	}

/// <summary>
/// Polls readiness once per second, up to iWaitTimeInSeconds times, then checks once more. With 3
/// it checks at about 0, 1 and 2 seconds, sleeps again, and makes the final check at about 3
/// seconds. With 0 or a negative value only the final check runs.
/// </summary>
public bool CheckAndWaitForPageRefresh(int iWaitTimeInSeconds)
  {
    WriteCaptureLogMessage("IE Driver method CheckAndWaitForPageRefresh() accessed", 0);
    for (int i = 0; i < iWaitTimeInSeconds; i++)
    {
      // Ready means ReadyState COMPLETE together with Busy false, the same test the wait loops
      // use.
      if ((ieMain.ReadyState == tagREADYSTATE.READYSTATE_COMPLETE) && (ieMain.Busy == false))
      {
        WriteCaptureLogMessage("Refreshed, IE is ready", 0);
        WriteCaptureLogMessage("IE Driver method CheckAndWaitForPageRefresh() complete", 0);
        return true;
      }
      // The sleep blocks the calling thread; no timers are involved in this method.
      System.Threading.Thread.Sleep(1000);
    }
    // Final check after the last sleep. Passing it means IE became ready during that last second.
    if ((ieMain.ReadyState != tagREADYSTATE.READYSTATE_COMPLETE) || ieMain.Busy)
    {
      WriteCaptureLogMessage("Time out waiting for refresh (wait time: " + iWaitTimeInSeconds + " seconds)", 0);
      WriteCaptureLogMessage("IE Driver method CheckAndWaitForPageRefresh() complete", 0);
      return false;
    }
    WriteCaptureLogMessage("Stationary, IE is ready", 0);
    WriteCaptureLogMessage("IE Driver method CheckAndWaitForPageRefresh() complete", 0);
    return true;
  }

/// <summary>
/// Recovery after clicking htmlElement. When WaitForPage times out and the address has changed, the
/// new page is stopped and reloaded. When the address has not changed, the element is clicked once
/// more and waited for. Returns whether a page finally loaded; a prompt first wait returns true.
/// </summary>
public bool WaitForPageForElementClick(string sOriginalUrl, IHTMLElement htmlElement)
{
  if (WaitForPage() == false)
  {
    WriteCaptureLogMessage("WaitForPage() timed out for ClickLink()",0);
    // Read after the timeout, so the address reflects how far the stalled navigation got.
    string sCurrentUrl = GetLocationUrl();
    WriteCaptureLogMessage("Current URL is " + sCurrentUrl + "", 0);
    // Ordinal full-string comparison with the address captured before the click.
    if (sCurrentUrl.Equals(sOriginalUrl) == false)
    {
      WriteCaptureLogMessage("Attempting to refresh page", 0);
      Stop();
      // Refresh(true) runs a second full WaitForPage, so this path can block for another 60
      // seconds.
      if (Refresh(true))
      {
        WriteCaptureLogMessage("Refresh successful", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
    else
    {
      WriteCaptureLogMessage("Attempting to re-click link", 0);
      // Clicks the same element object again. This relies on the element still belonging to the
      // document that is shown.
      htmlElement.click();
      // The repeated click gets one more full wait; there is no third attempt.
      if (WaitForPage())
      {
        WriteCaptureLogMessage("Page loaded successfully", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
  } else {
    return true;
  }
}

/// <summary>
/// Same recovery as WaitForPageForElementClick for input elements clicked by the button methods.
/// The retry clicks through HTMLInputElement.
/// </summary>
public bool WaitForPageForInputElementClick(string sOriginalUrl, HTMLInputElement htmlInputElement)
{
  if (WaitForPage() == false)
  {
    WriteCaptureLogMessage("WaitForPage() timed out for ClickButton()", 0);
    string sCurrentUrl = GetLocationUrl();
    WriteCaptureLogMessage("Current URL is " + sCurrentUrl + "", 0);
    if (sCurrentUrl.Equals(sOriginalUrl) == false)
    {
      WriteCaptureLogMessage("Attempting to refresh page", 0);
      Stop();
      if (Refresh(true))
      {
        WriteCaptureLogMessage("Refresh successful", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
    else
    {
      WriteCaptureLogMessage("Attempting to re-click button", 0);
      // Repeats the click on the stored input element, then waits once more.
      htmlInputElement.click();
      if (WaitForPage())
      {
        WriteCaptureLogMessage("Page loaded successfully", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
  } else {
    return true;
  }
}

/// <summary>
/// Same recovery for forms. When the address is unchanged, the retry submits the same form object a
/// second time.
/// </summary>
public bool WaitForPageForFormElementSubmit(string sOriginalUrl, IHTMLFormElement htmlFormElement)
{  
  if (WaitForPage() == false)
  {
    WriteCaptureLogMessage("WaitForPage() timed out for ClickButton()", 0);
    string sCurrentUrl = GetLocationUrl();
    WriteCaptureLogMessage("Current URL is " + sCurrentUrl + "", 0);
    if (sCurrentUrl.Equals(sOriginalUrl) == false)
    {
      WriteCaptureLogMessage("Attempting to refresh page", 0);
      Stop();
      if (Refresh(true))
      {
        WriteCaptureLogMessage("Refresh successful", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
    else
    {
      WriteCaptureLogMessage("Attempting to re-submit form", 0);
      // Second submit of the same form object, followed by one more full wait.
      htmlFormElement.submit();
      if (WaitForPage())
      {
        WriteCaptureLogMessage("Page loaded successfully", 0);
        return true;
      }
      else
      {
        WriteCaptureLogMessage("Page cannot currently load", 0);
        return false;
      }
    }
  } else {
    return true;
  }
}

/// <summary>
/// Looks up an element by name or id through all.item(name, 0) and casts it to HTMLInputElement.
/// The cast throws when the match is a different element type.
/// </summary>
private HTMLInputElement GetElement(string sElementName)
  {
    WriteCaptureLogMessage("IE Driver method GetElement() accessed", 0);
    // The explicit cast throws InvalidCastException when the current document is not an HTML
    // document.
    HTMLDocument doc = (HTMLDocument) ieMain.Document;
    WriteCaptureLogMessage("IE Driver method GetElement() complete", 0);
    // Index 0 picks the first element when several share the name, as a radio button group does.
    return (HTMLInputElement)doc.all.item(sElementName,0); 
  }

/// <summary>
/// Looks up the element the same way GetElement does, then assigns its value directly. Unlike
/// ClickAndSetEditBox, no click or focus comes before the assignment.
/// </summary>
public void SetElement(string sElementName, string sValue)
  {
    WriteCaptureLogMessage("IE Driver method SetElement() accessed", 0);
    HTMLDocument doc = (HTMLDocument) ieMain.Document;
    HTMLInputElement inputElement = (HTMLInputElement)doc.all.item(sElementName,0);
    inputElement.value = sValue;      
    WriteCaptureLogMessage("IE Driver method SetElement() complete", 0);
  }

/// <summary>
/// Retries getElementById up to 10 more times, one second apart, so an element that never appears
/// costs about 10 seconds before null is returned. The document object is fetched only once, so an
/// element that exists only in a newly loaded document is not found.
/// </summary>
public IHTMLElement GetElementById(string sElementId)
{
    WriteCaptureLogMessage("IE Driver method GetElementById() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElement htmlElement = htmlDocument.getElementById(sElementId);
    int iCount = 0;
    // At most 11 lookups in total: the first one plus 10 retries.
    while ((htmlElement == null) && (iCount < 10))
    {
      System.Threading.Thread.Sleep(1000);
      htmlElement = htmlDocument.getElementById(sElementId);
      iCount++;
    }
    WriteCaptureLogMessage("IE Driver method GetElementById() complete", 0);
    return htmlElement;
}  

/// <summary>
/// Throws NullReferenceException when GetElementById gave up and returned null.
/// </summary>
public void ClickElementById(string sElementId)
  {
    WriteCaptureLogMessage("IE Driver method ClickElementById() accessed", 0);
    IHTMLElement htmlElement = GetElementById(sElementId);
    htmlElement.click();
    WriteCaptureLogMessage("IE Driver method ClickElementById() complete", 0);
  }

/// <summary>
/// Makes a single pass over the elements with the given tag name. Returns the first whose outerText
/// equals sElementValue exactly (ordinal, case-sensitive, untrimmed), or null when none matches.
/// </summary>
private IHTMLElement GetElementByValueOnce(string sTagName, string sElementValue)
  {
    WriteCaptureLogMessage("IE Driver method GetElementByValueOnce() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    // getElementsByTagName takes a tag such as "A" or "SPAN"; the match is made by tag only,
    // before the text comparison.
    IHTMLElementCollection htmlElementCollection = htmlDocument.getElementsByTagName(sTagName);
        foreach (IHTMLElement htmlElement in htmlElementCollection)
        {
          // String == compares ordinally, so a difference in case or surrounding whitespace
          // prevents a match.
          if (htmlElement.outerText == sElementValue)
          {
            WriteCaptureLogMessage("IE Driver method GetElementByValueOnce() complete", 0);
            return htmlElement;
          }
        }
    WriteCaptureLogMessage("IE Driver method GetElementByValueOnce() complete", 0);
    return null;
  }

/// <summary>
/// Retry wrapper that makes up to 11 scans one second apart, about 10 seconds in the worst case.
/// Unlike GetElementById, each scan re-reads ieMain.Document, so it also sees a newly loaded page.
/// </summary>
protected IHTMLElement GetElementByValue(string sTagName, string sElementValue)
{
    WriteCaptureLogMessage("IE Driver method GetElementByValue() accessed", 0);
    int iCount = 0;
    IHTMLElement htmlElement = GetElementByValueOnce(sTagName, sElementValue);
    while ((htmlElement == null) && (iCount < 10))
    {
      System.Threading.Thread.Sleep(1000);
      htmlElement = GetElementByValueOnce(sTagName, sElementValue);
      iCount++;
    }
    WriteCaptureLogMessage("IE Driver method GetElementByValue() complete", 0);
    return htmlElement;
  }

/// <summary>
/// Like GetElementByValueOnce, but the foreach casts every element of the tag to HTMLInputElement.
/// sTagName must therefore select only input elements, or the loop throws InvalidCastException.
/// </summary>
private HTMLInputElement GetInputElementByValueOnce(string sTagName, string sElementValue)
  {
    WriteCaptureLogMessage("IE Driver method GetInputElementByValueOnce() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlElementCollection = htmlDocument.getElementsByTagName(sTagName);
        foreach (HTMLInputElement htmlElement in htmlElementCollection)
        {
          if (htmlElement.outerText == sElementValue)
          {
            WriteCaptureLogMessage("IE Driver method GetInputElementByValueOnce() complete", 0);
            return htmlElement;
          }
        }
    WriteCaptureLogMessage("IE Driver method GetInputElementByValueOnce() complete", 0);
    return null;
  }

/// <summary>
/// Retry wrapper around GetInputElementByValueOnce, with the same 11-attempt, one-second rhythm.
/// </summary>
protected HTMLInputElement GetInputElementByValue(string sTagName, string sElementValue)
  {
    WriteCaptureLogMessage("IE Driver method GetInputElementByValue() accessed", 0);
    int iCount = 0;
    HTMLInputElement htmlElement = GetInputElementByValueOnce(sTagName, sElementValue);
    while ((htmlElement == null) && (iCount < 10))
    {
      System.Threading.Thread.Sleep(1000);
      htmlElement = GetInputElementByValueOnce(sTagName, sElementValue);
      iCount++;
    }
    WriteCaptureLogMessage("IE Driver method GetInputElementByValue() complete", 0);
    return htmlElement;
  }

/// <summary>
/// Throws NullReferenceException when no element matched within the retry period.
/// </summary>
public void ClickElementByValue(string sTagName, string sElementValue)
  {
    WriteCaptureLogMessage("IE Driver method ClickElementByValue() accessed", 0);
    IHTMLElement htmlElement = GetElementByValue(sTagName, sElementValue);
    htmlElement.click();
    WriteCaptureLogMessage("IE Driver method ClickElementByValue() complete", 0);
  }

/// <summary>
/// Returns the element's rendered text (innerText), not its markup. Throws when the id is still
/// missing after the retries.
/// </summary>
public string GetElementTextById(string sElementId)
  {
    WriteCaptureLogMessage("IE Driver method ClickElementByValue() accessed", 0);
    IHTMLElement htmlElement = GetElementById(sElementId);
    string sResult = htmlElement.innerText;
    WriteCaptureLogMessage("IE Driver method ClickElementByValue() complete", 0);
    return sResult;
  }

/// <summary>
/// Finds an input by name or id, records the address, makes the input active, calls
/// clearAttributes, then clicks. With bWait the recovery helper runs, but its outcome is not
/// reported: the method always returns true.
/// </summary>
public bool ClickButton(string sButtonName, bool bWait)
{
    	
    	HTMLInputElement inputElement;
    WriteCaptureLogMessage("IE Driver method ClickButton() accessed", 0);
    inputElement = GetElement(sButtonName);
    // The address taken before the click is what the recovery helper compares against to decide
    // between reloading and clicking again.
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
    // setActive runs before the click on the same element object. The log lines record each step
    // so that a failing step can be located.
    inputElement.setActive();
    WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
    inputElement.clearAttributes();
    WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);

    inputElement.click();
    if (bWait)
    {
      // The helper's boolean is discarded, so a caller learns of a failed load only from the
      // capture log.
      WaitForPageForInputElementClick(sUrl, inputElement);
    }
    WriteCaptureLogMessage("IE Driver method ClickButton() complete", 0);
    return true;
  }



/// <summary>
/// Like ClickButton, but the input is found by GetInputElementByValue: sButtonName is used as the
/// tag name and sButtonValue as the exact outerText. Throws NullReferenceException when nothing
/// matches within about 10 seconds.
/// </summary>
public bool ClickButtonWithValue(string sButtonName, string sButtonValue, bool bWait)
  {
    //--- get the element
    WriteCaptureLogMessage("IE Driver method ButtonClick() accessed", 0);
    HTMLInputElement inputElement = GetInputElementByValue(sButtonName, sButtonValue);
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
    inputElement.setActive();
    WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
    inputElement.clearAttributes();
    WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
    // The click, and the optional recovery below, act on the element found above; the return value
    // is always true.
    inputElement.click();
    if (bWait)
    {
      WaitForPageForInputElementClick(sUrl, inputElement);
    }
    WriteCaptureLogMessage("IE Driver method ClickButtonWithValue() complete", 0);
    return true;
  }

/// <summary>
/// Clicks the first INPUT or BUTTON whose outerHTML contains sButtonValue, with case-sensitive
/// matching. Returns whether a button was found, whatever the wait reported.
/// </summary>
public bool ClickUnknownButtonWithValue(string sButtonValue, bool bWait)
  {
    WriteCaptureLogMessage("Web Driver method ClickUnknownButtonWithValue() accessed", 0);
    bool bFound = false;
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    // all lists every element of the document, which is the order the loop visits them in.
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    // Address recorded before the click, for the recovery helper.
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    string sOuterHtml;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
       // Tag names are compared in upper case because IE reports them that way; this test does not
       // upper-case them itself.
       if ((htmlElement.tagName.Equals("INPUT")) || (htmlElement.tagName.Equals("BUTTON")))
		   {
                sOuterHtml = htmlElement.outerHTML;
			    // The test > 0 rejects a match at position 0, which in outerHTML is the opening
			    // '<', so in practice any occurrence counts.
			    if (sOuterHtml.IndexOf(sButtonValue) > 0 )
				   {
                    WriteCaptureLogMessage("Found button '" + sOuterHtml +"', clicking it",0);
					htmlElement.click();
                    bFound = true;
                    if (bWait)
                    {
                      WaitForPageForElementClick(sUrl, htmlElement);
                    }
                    // Only the first matching button is clicked; the break ends the scan.
                    break;
				   }
		   }
	   }
    WriteCaptureLogMessage("Web Driver method ClickUnknownButtonWithValue() complete", 0);
    return bFound;
  }

/// <summary>
/// Clicks the first anchor whose outerHTML contains sLinkName, ignoring case, so the name can match
/// the href, the title or the link text. Sleeps 3 seconds before the click and 2 seconds after the
/// wait. Returns true once the link is clicked, whatever the wait reported.
/// </summary>
public bool ClickLink(string sLinkName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickLink() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      // tagName is upper-cased before the comparison, so this works however the tag's case is
      // reported.
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        // Uses >= 0, so an empty sLinkName matches the first anchor in the document.
        if (sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
          // The fixed 3 second pause comes before the click on every matching path of the
          // link-clicking methods.
          System.Threading.Thread.Sleep(3000);
          htmlElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, htmlElement);
            // The extra 2 second pause after the recovery helper adds to any time already spent
            // waiting.
            System.Threading.Thread.Sleep(2000);
          }
          WriteCaptureLogMessage("IE Driver method ClickLink() complete", 0);
          return true;
        }
      }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickLink() complete", 0);
    return false;
  }

/// <summary>
/// Same as ClickLink but tests innerHTML, so only the anchor's content counts, not its href. It is
/// still a case-insensitive substring test, so "Next" also matches "Next page".
/// </summary>
public bool ClickExactLink(string sLinkName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickExactLink() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    string sInnerHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sInnerHTML = htmlElement.innerHTML;
        // Both sides are upper-cased, so "next" and "NEXT" find the same anchor.
        if (sInnerHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
          System.Threading.Thread.Sleep(3000);
          htmlElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, htmlElement);
            System.Threading.Thread.Sleep(2000);
          }
          WriteCaptureLogMessage("IE Driver method ClickExactLink() complete", 0);
          return true;
        }
      }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickExactLink() complete", 0);
    return false;
  }

/// <summary>
/// Requires both sLinkName and sFilter as case-insensitive substrings of the anchor's outerHTML,
/// and clicks the first anchor that has both. An empty sFilter is found in every anchor.
/// </summary>
public bool ClickLinkWithFilter(string sLinkName, string sFilter, bool bWait)
  {	
	  WriteCaptureLogMessage("IE Driver method ClickLinkWithFilter() accessed", 0);
     HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    IHTMLElement htmlElement;
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filter '" + sFilter + "'", 0);
    foreach (IHTMLElement htmlAllElement in htmlAllElements)
    {
      htmlElement = htmlAllElement;
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        // Both substring tests use >= 0 on the upper-cased markup.
        if ((sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0) && (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) >= 0))
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
          System.Threading.Thread.Sleep(3000);
          htmlElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, htmlElement);
            System.Threading.Thread.Sleep(2000);
          }
          WriteCaptureLogMessage("IE Driver method ClickLinkWithFilter() complete", 0);
          return true;
        }
      }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickLinkWithFilter() complete", 0);
    return false;
  }

/// <summary>
/// Clicks the first anchor whose outerHTML contains sLinkName but not sFilter. An empty sFilter is
/// found at index 0 in every anchor, so in that case nothing is clicked and false is returned.
/// </summary>
public bool ClickLinkWithoutFilter(string sLinkName, string sFilter, bool bWait)
  {	
	  WriteCaptureLogMessage("IE Driver method ClickLinkWithoutFilter() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    IHTMLElement htmlElement;
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' while ignoring links with filter '" + sFilter + "'",0);
    foreach (IHTMLElement htmlAllElement in htmlAllElements)
    {
      htmlElement = htmlAllElement;
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        // The < 0 test means the filter must be absent from the whole markup, including the href.
        if ((sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0) && (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) < 0))
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'",0);
          System.Threading.Thread.Sleep(3000);
          htmlElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, htmlElement);
            System.Threading.Thread.Sleep(2000);
          }
          WriteCaptureLogMessage("IE Driver method ClickLinkWithoutFilter() complete", 0);
          return true;
        }
      }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickLinkWithoutFilter() complete", 0);
    return false;
  }

  /// <summary>
  /// The anchor must contain sLinkName and every entry of alFilters. With an empty list the check
  /// passes, and the method behaves like ClickLink. Each missing filter is logged, and the search
  /// then moves on to the next anchor.
  /// </summary>
  public bool ClickLinkWithAllFilters(string sLinkName, ArrayList alFilters, bool bWait)
{	
	WriteCaptureLogMessage("IE Driver method ClickLinkWithAllFilters() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filters", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        if (sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
		{
          // Starts true and is cleared by any missing filter. The loop does not stop early, so
          // every missing filter gets its own log line.
          bool bFoundFilter = true;
          // The foreach casts each list item to string, so the list must hold strings; a null
          // entry throws at ToUpper.
          foreach (string sFilter in alFilters)
          {
            if (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) < 0)
            {
                WriteCaptureLogMessage("Filter '" + sFilter + "' not found for link '" + sLinkName + "'", 0);
                bFoundFilter = false;
            }
          }
          if (bFoundFilter == true)
          {
              WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
              System.Threading.Thread.Sleep(3000);
              htmlElement.click();
              if (bWait)
              {
                  WaitForPageForElementClick(sUrl, htmlElement);
                  System.Threading.Thread.Sleep(2000);
              }
              WriteCaptureLogMessage("IE Driver method ClickLinkWithAllFilters() complete", 0);
              return true;
          }
		}
       }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickLinkWithAllFilters() complete", 0);
    return false;
  }

/// <summary>
/// The anchor must contain sLinkName and at least one entry of alFilters. With an empty list no
/// anchor qualifies, and false is returned.
/// </summary>
public bool ClickLinkWithAnyFilters(string sLinkName, ArrayList alFilters, bool bWait)
{	
	WriteCaptureLogMessage("IE Driver method ClickLinkWithAnyFilters() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filters", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        if (sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
		{
          // Starts false, and any filter present sets it; every filter is still checked so that
          // each hit is logged.
          bool bFoundFilter = false;
          foreach (string sFilter in alFilters)
          {
            if (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) >= 0)
            {
                WriteCaptureLogMessage("Filter '" + sFilter + "' found for link '" + sLinkName + "'", 0);
                bFoundFilter = true; //will be reset for each new result, found values are logged
            }
          }
          if (bFoundFilter == true)
          {
              WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
              System.Threading.Thread.Sleep(3000);
              htmlElement.click();
              if (bWait)
              {
                  WaitForPageForElementClick(sUrl, htmlElement);
                  System.Threading.Thread.Sleep(2000);
              }
              WriteCaptureLogMessage("IE Driver method ClickLinkWithAnyFilters() complete", 0);
              return true;
          }
		}
       }
    }
    WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickLinkWithAnyFilters() complete", 0);
    return false;
  }

/// <summary>
/// Two-stage match. bTarget latches to true at the first anchor whose innerHTML equals sTargetName
/// exactly. From then on, the first anchor (possibly that same one) whose outerHTML contains
/// sButtonName past position 0, ignoring case, is clicked. The wait uses plain WaitForPage, without
/// the recovery helper.
/// </summary>
public bool ClickIconButtonLink(string sTargetName, string sButtonName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickIconButtonLink() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    bool bTarget = false;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        string sInnerHTML = htmlElement.innerHTML;
        // Exact, case-sensitive equality on innerHTML, so any markup or spacing inside the anchor
        // must match too.
        if (sInnerHTML.Equals(sTargetName))
        {
          // Never reset, so every anchor after the target stays eligible.
          bTarget = true;
        }
        sOuterHTML = htmlElement.outerHTML;
        if ((bTarget) && (sOuterHTML.ToUpper().IndexOf(sButtonName.ToUpper()) > 0))
        {
          WriteCaptureLogMessage("Clicking button icon link name '" + sOuterHTML + "'", 0);
          htmlElement.click();
          if (bWait)
          {
            WaitForPage();
            System.Threading.Thread.Sleep(2000);
          }
          WriteCaptureLogMessage("IE Driver method ClickIconButtonLink() complete", 0);
          return true;
        }
      }
    }
    WriteCaptureLogMessage("Icon Button Link not found", 0);
    WriteCaptureLogMessage("IE Driver method ClickIconButtonLink() complete", 0);
    return false;
  }

/// <summary>
/// Clicks every INPUT whose outerHTML contains sCheckBoxName, matching case-sensitively. There is
/// no break, so several matching inputs are all clicked, each followed by its own wait and 2 second
/// pause when bWait is set.
/// </summary>
public void ClickCheckbox(string sCheckBoxName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickCheckbox() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    { 
     // Compares against upper-case "INPUT" without converting, relying on IE's upper-case tag
     // names.
     if (htmlElement.tagName.Equals("INPUT"))
      {
       sOuterHTML = htmlElement.outerHTML;
       if (sOuterHTML.IndexOf(sCheckBoxName) > 0 )
       {
          WriteCaptureLogMessage("Found check box '" + sOuterHTML + "', clicking it",0);
          htmlElement.click();
          if (bWait)
          {
            WaitForPage();
            System.Threading.Thread.Sleep(2000);
          }
       }
      }
    }
    WriteCaptureLogMessage("IE Driver method ClickCheckbox() complete", 0);
  }

  /// <summary>
  /// Clicks every INPUT whose outerHTML contains both the name and the value, case-sensitively.
  /// Returns true if at least one was clicked. A value of "L" also matches an input whose value is
  /// "XL".
  /// </summary>
  public bool ClickRadioButtonWithValue(string sRadioButtonName, string sRadioButtonValue)
{
    WriteCaptureLogMessage("Web Driver method ClickRadioButtonWithValue() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    bool bFoundRadioButton = false;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    { 
        if ((htmlElement.tagName.Equals("INPUT"))){
            sOuterHTML = htmlElement.outerHTML;
            // Both substrings are searched in the whole markup, so either one can be found in any
            // attribute.
            if ((sOuterHTML.IndexOf(sRadioButtonName) > 0) && (sOuterHTML.IndexOf(sRadioButtonValue) > 0))
            {
                WriteCaptureLogMessage("Found radio button '" + sOuterHTML + "', clicking it", 0);
                htmlElement.click();
                bFoundRadioButton = true;
            }
        }
    }
    WriteCaptureLogMessage("Web Driver method ClickRadioButtonWithValue() complete", 0);
    return bFoundRadioButton;
} 

  /// <summary>
  /// Reads the value through GetElement, so the name must resolve to an input element.
  /// </summary>
  public string GetEditBoxValue(string sEditBoxName)
{
    WriteCaptureLogMessage("IE Driver method GetEditBoxValue() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    HTMLInputElement inputElement = GetElement(sEditBoxName);
    // The value is read twice, once for the log and once for the return; both reads come from the
    // live element.
    WriteCaptureLogMessage("Retrieved value '" + inputElement.value + "' from edit box '" + sEditBoxName + "'", 0);
    WriteCaptureLogMessage("IE Driver method GetEditBoxValue() complete", 0);
    return inputElement.value;
}

  /// <summary>
  /// Focuses the field, then assigns its value. The page's focus handlers can run before the value
  /// changes.
  /// </summary>
  public void SetEditBoxValue(string sEditBoxName, string sValue)
{
    WriteCaptureLogMessage("IE Driver method EditboxSet() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    HTMLInputElement inputElement = GetElement(sEditBoxName);
    WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "'", 0);
    inputElement.focus();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method EditboxSet() complete", 0);
}

/// <summary>
/// Clicks the named input without changing its value; the click goes through HTMLInputElement.
/// </summary>
public void ClickEditBox(string sEditBoxName)
  {
    WriteCaptureLogMessage("IE Driver method ClickEditBox() accessed", 0);
    HTMLInputElement inputElement = GetElement(sEditBoxName);
    WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "'", 0);
    inputElement.click();
    WriteCaptureLogMessage("IE Driver method ClickEditBox() complete", 0);
  }

/// <summary>
/// Clicks the field first, so click handlers run, then assigns the value.
/// </summary>
public void ClickAndSetEditBox(string sEditBoxName, string sValue)
{
    WriteCaptureLogMessage("IE Driver method EditboxClickAndSet() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    HTMLInputElement inputElement = GetElement(sEditBoxName);
    WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "'", 0);
    inputElement.click();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method EditboxClickAndSet() complete", 0);
}

/// <summary>
/// Tests the option that is currently marked selected in the drop box. When its text does not start
/// with sSelectValue, it deletes that option from the page and scans again, so the next selected
/// option gets tested. Returns true when a selected option's trimmed text starts with the value,
/// ignoring case. Returns false when no selected option is found or one with empty text is reached.
/// Rejected options stay removed from the page.
/// </summary>
public bool SetDropBoxValue(string sDropBoxName, string sSelectValue, bool bWait)
{                  
	WriteCaptureLogMessage("IE Driver method SetDropBoxValue() accessed", 0);
    bool bContinueSearch = true;
    bool bSearchDepleted = false;
    // bContinueSearch is never cleared in this method, so the loop ends only through one of the
    // returns.
    while (bContinueSearch) {
    
        // The document and its all collection are read again on every pass, because the previous
        // pass removed elements.
        HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
        IHTMLElementCollection htmlAllElements = htmlDocument.all;

        // Cleared at the start of each pass. It turns true only when a selected option of this
        // drop box is actually examined.
        bSearchDepleted = false;

        foreach (IHTMLElement htmlElement in htmlAllElements)
        { 
            // Three tests: the element is an OPTION, its markup contains " SELECTED" after the
            // start, and its parent's markup contains the drop box name. That name may be found in
            // the select's name, its id or any option text.
            if ((htmlElement.tagName.ToUpper().Equals("OPTION")) 
                && (htmlElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0)
                && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
            {
                bSearchDepleted = true;
                // StartsWith after trimming and upper-casing both sides: the value "new" matches
                // the option "New York" but not "Renew".
                if ((htmlElement.innerText != null) && (htmlElement.innerText.Trim().ToUpper().StartsWith(sSelectValue.Trim().ToUpper())))
                {
                    WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                    WriteCaptureLogMessage("IE Driver method SelectDropBoxValue() complete", 0);
                    return true;
                }
                else
                {
                    // An option with empty text ends the search as not found: the flag is cleared
                    // and the pass stops.
                    if ((htmlElement.innerText == null) || (htmlElement.innerText.Trim().Length == 0)) {
                        bSearchDepleted = false;
                        break;
                    }
                    // Assigning an empty outerText replaces the option element with empty text,
                    // which removes it from the select.
                    htmlElement.outerText = "";
                }
            }
        }
        // False here means this pass examined no selected option, or stopped at an empty one, so
        // there is nothing left to try.
        if (!bSearchDepleted)
        {
            WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
            WriteCaptureLogMessage("IE Driver method SetDropBoxValue() complete", 0);
            return false;
        }
    }
    WriteCaptureLogMessage("IE Driver method SetDropBoxValue() complete", 0);        
    return false;
}

  /// <summary>
  /// Same removal-and-rescan procedure as SetDropBoxValue. Returns the matching option's innerHTML
  /// instead of true, and an empty string when nothing matches.
  /// </summary>
  public string SetDropBoxReturnValue(string sDropBoxName, string sSelectValue, bool bWait)
  {
      WriteCaptureLogMessage("IE Driver method SetDropBoxValue() accessed", 0);
      bool bContinueSearch = true;
      bool bSearchDepleted = false;
      while (bContinueSearch)
      {

          HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
          IHTMLElementCollection htmlAllElements = htmlDocument.all;

          bSearchDepleted = false;

          foreach (IHTMLElement htmlElement in htmlAllElements)
          {
              if ((htmlElement.tagName.ToUpper().Equals("OPTION"))
                  && (htmlElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0)
                  && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
              {
                  bSearchDepleted = true;
                  // Same StartsWith rule as SetDropBoxValue: trimmed and compared ignoring case.
                  if ((htmlElement.innerText != null) && (htmlElement.innerText.Trim().ToUpper().StartsWith(sSelectValue.Trim().ToUpper())))
                  {
                      WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                      WriteCaptureLogMessage("IE Driver method SetDropBoxValue() complete", 0);
                      // innerHTML of the option: its label markup as it is in the page.
                      return htmlElement.innerHTML;
                  }
                  else
                  {
                      if ((htmlElement.innerText == null) || (htmlElement.innerText.Trim().Length == 0))
                      {
                          bSearchDepleted = false;
                          break;
                      }
                      htmlElement.outerText = "";
                  }
              }
          }
          if (!bSearchDepleted)
          {
              WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
              WriteCaptureLogMessage("IE Driver method SetDropBoxValue() complete", 0);
              return "";
          }
      }
      WriteCaptureLogMessage("IE Driver method SetDropBoxValue() complete", 0);
      return "";
  }

/// <summary>
/// Same removal-and-rescan procedure, but the selected option must start with sSelectedValue and
/// also contain sFilter after its first character. Returns the option's innerHTML, or an empty
/// string.
/// </summary>
public string SetDropBoxWithFilter(string sDropBoxName, string sSelectedValue, string sFilter, bool bWait)
{                  
	WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilter() accessed", 0);
  bool bContinueSearch = true;
  bool bSearchDepleted = false;
  while (bContinueSearch) {
    
        HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
        IHTMLElementCollection htmlAllElements = htmlDocument.all;

        bSearchDepleted = false;

        foreach (IHTMLElement htmlElement in htmlAllElements)
        { 
            if ((htmlElement.tagName.ToUpper().Equals("OPTION")) 
                && (htmlElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0)
                && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
            {
                bSearchDepleted = true;
                WriteCaptureLogMessage("Found drop box '" + sDropBoxName + "'", 0);  
                // IndexOf > 0 on the filter: "Apple Red" with the value "apple" and the filter
                // "red" matches at index 6. A filter found only at the very start, such as "app",
                // is at index 0 and is rejected.
                if ((htmlElement.innerText != null) && (htmlElement.innerText.Trim().ToUpper().StartsWith(sSelectedValue.Trim().ToUpper()))
                  && (htmlElement.innerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) > 0))
                {
                    WriteCaptureLogMessage("Found option '" + sSelectedValue + "' with filter '" + sFilter + "'", 0);
                    WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilter() complete", 0);
                    return htmlElement.innerHTML;
                }
                else
                {
                    if ((htmlElement.innerText == null) || (htmlElement.innerText.Trim().Length == 0)) {
                        bSearchDepleted = false;
                        break;
                    }
                    htmlElement.outerText = "";
                }
            }
        }
        // A pass that removed options without finding a match logs and scans again. The loop stops
        // only when a pass examines no selected option or meets an empty one.
        if (bSearchDepleted)
        {
            WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "', '" + sFilter + "'", 0);
        } else {
            WriteCaptureLogMessage("Could not find drop box '" + sDropBoxName + "'", 0);
            // Ending the loop leads to the empty-string return after it.
            bContinueSearch = false;
        }
    }
    WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilter() complete", 0);        
    return "";
}

  /// <summary>
  /// Version with two filters. Both must occur after the first character of the option's trimmed
  /// text, and the text must start with sSelectedValue.
  /// </summary>
  public string SetDropBoxWithFilters(string sDropBoxName, string sSelectedValue, string sFilter1, string sFilter2, bool bWait)
{                  
	WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() accessed", 0);
  bool bContinueSearch = true;
  bool bSearchDepleted = false;
  while (bContinueSearch) {
    
        HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
        IHTMLElementCollection htmlAllElements = htmlDocument.all;

        bSearchDepleted = false;
       
        foreach (IHTMLElement htmlElement in htmlAllElements)
        { 
            if ((htmlElement.tagName.ToUpper().Equals("OPTION")) 
                && (htmlElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0)
                && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
            {
                bSearchDepleted = true;
                WriteCaptureLogMessage("Found drop box '" + sDropBoxName + "'", 0);  
                if ((htmlElement.innerText != null) && (htmlElement.innerText.Trim().ToUpper().StartsWith(sSelectedValue.Trim().ToUpper()))
                  && (htmlElement.innerText.Trim().ToUpper().IndexOf(sFilter1.Trim().ToUpper()) > 0)
                  && (htmlElement.innerText.Trim().ToUpper().IndexOf(sFilter2.Trim().ToUpper()) > 0))
                {
                    WriteCaptureLogMessage("Found option '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
                    WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() complete", 0);
                    return htmlElement.innerHTML;
                }
                else
                {
                    if ((htmlElement.innerText == null) || (htmlElement.innerText.Trim().Length == 0)) {
                        bSearchDepleted = false;
                        break;
                    }
                    htmlElement.outerText = "";
                }
            }
        }
        // The loop stops once a pass examines no selected option, or stops at an empty one.
        if (!bSearchDepleted)
        {
            bContinueSearch = false;
        }
    }
    // Both branches write the same message, so the log cannot tell the two ways of ending apart.
    if (bSearchDepleted)
    {
        WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
    } else {
        WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);  
    }
    WriteCaptureLogMessage("IE Driver method SetDropBoxWithFilters() complete", 0);        
    return "";
}

/// <summary>
/// Leaves the selected option in place and walks forward instead. After finding the selected OPTION
/// of the named drop box, it scans the following elements in document order. The text of the first
/// OPTION containing sSelectValue is copied into the selected option. Options with text that do not
/// match are blanked. An OPTION whose text is empty ends the search with false, and one whose texts
/// are both null ends it with true, keeping the default.
/// </summary>
public bool SetDropBoxValueAlternate(string sDropBoxName, string sSelectValue, bool bWait)
{
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternate() accessed", 0);
    HTMLDocument htmlDocument = ieMain.Document as HTMLDocument;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    // One enumerator is shared by the outer and inner loops, so the inner loop continues from the
    // selected option instead of starting over.
    IEnumerator htmlEnumerator = htmlAllElements.GetEnumerator();

    while (htmlEnumerator.MoveNext())
    {
        IHTMLElement htmlElement = htmlEnumerator.Current as IHTMLElement;
        // Here "SELECTED" is searched without a leading space, unlike SetDropBoxValue, so the word
        // counts anywhere after position 0 in the option's markup.
        if ((htmlElement.tagName.ToUpper().Equals("OPTION"))
            && (htmlElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0)
            && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
        {
            // The inner loop runs to the end of the collection unless it returns, so options of
            // drop boxes later in the page are examined too. When it finishes, the outer loop has
            // no elements left either.
            while (htmlEnumerator.MoveNext())
            {
                IHTMLElement nextElement = htmlEnumerator.Current as IHTMLElement;
                // Non-OPTION elements between options are skipped without ending the search.
                if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText != null) && (nextElement.outerText != null))
                {                    
                    // Substring test, ignoring case, on innerText or outerText: "York" matches
                    // "New York".
                    if ((nextElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) || (nextElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
                    {
                        WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                        WriteCaptureLogMessage("IE Driver method SelectDropBoxValueAlternate() complete", 0);
                        // Overwrites the selected option's text with the found option's text. The
                        // box then shows the chosen label, while the selected element itself stays
                        // the same.
                        htmlElement.innerText = nextElement.innerText;
                        htmlElement.outerText = nextElement.outerText;
                        return true;
                    }
                    else
                    {
                        // Both texts empty after trimming marks the end of usable options, and the
                        // search ends with false.
                        if ((nextElement.innerText.Trim().Length == 0) && (nextElement.outerText.Trim().Length == 0))
                        {
                            WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                            WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternate() complete", 0);
                            return false;
                        }
                        else
                        {
                            // Clears the rejected option's text and then replaces the option with
                            // empty text, so it is not offered again.
                            nextElement.innerText = "";
                            nextElement.outerText = "";
                        }
                    }
                }
                else if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText == null) && (nextElement.outerText == null)) {                  
                    // Reached when an option reports null for both texts. That is treated as a box
                    // without choices, and the existing selection is kept with a result of true.
                    WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
                    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternate() complete", 0);
                    return true;
                }
            }
        }
    }
    WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternate() complete", 0);
    return false;
}

  /// <summary>
  /// Same forward walk as SetDropBoxValueAlternate, but returns the chosen option's outerText.
  /// Every failure, and also the null-text default case, returns an empty string, so a caller
  /// cannot tell these outcomes apart.
  /// </summary>
  public string SetDropBoxReturnValueAlternate(string sDropBoxName, string sSelectValue, bool bWait)
  {
      WriteCaptureLogMessage("IE Driver method SetDropBoxReturnValueAlternate() accessed", 0);
      HTMLDocument htmlDocument = ieMain.Document as HTMLDocument;
      IHTMLElementCollection htmlAllElements = htmlDocument.all;
      IEnumerator htmlEnumerator = htmlAllElements.GetEnumerator();

      while (htmlEnumerator.MoveNext())
      {
          IHTMLElement htmlElement = htmlEnumerator.Current as IHTMLElement;
          if ((htmlElement.tagName.ToUpper().Equals("OPTION"))
              && (htmlElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0)
              && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
          {
              while (htmlEnumerator.MoveNext())
              {
                  IHTMLElement nextElement = htmlEnumerator.Current as IHTMLElement;
                  if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText != null) && (nextElement.outerText != null))
                  {
                      // Same contains test as SetDropBoxValueAlternate, on innerText or outerText,
                      // ignoring case.
                      if ((nextElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) || (nextElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
                      {
                          WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                          WriteCaptureLogMessage("IE Driver method SelectDropBoxReturnValueAlternate() complete", 0);
                          htmlElement.innerText = nextElement.innerText;
                          htmlElement.outerText = nextElement.outerText;
                          // The found option still has its own text at this point, so its
                          // outerText is the label that was copied.
                          return nextElement.outerText;
                      }
                      else
                      {
                          if ((nextElement.innerText.Trim().Length == 0) && (nextElement.outerText.Trim().Length == 0))
                          {
                              WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                              WriteCaptureLogMessage("IE Driver method SetDropBoxReturnValueAlternate() complete", 0);
                              return "";
                          }
                          else
                          {
                              nextElement.innerText = "";
                              nextElement.outerText = "";
                          }
                      }
                  }
                  else if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText == null) && (nextElement.outerText == null))
                  {
                      WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
                      WriteCaptureLogMessage("IE Driver method SetDropBoxReturnValueAlternate() complete", 0);
                      return "";
                  }
              }
          }
      }
      WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
      WriteCaptureLogMessage("IE Driver method SetDropBoxReturnValueAlternate() complete", 0);
      return "";
  }

  /// <summary>
  /// Forward-walking variant in which the option must contain both sSelectValue and sFilter, each
  /// in innerText or outerText, ignoring case. An option that matches the value but not the filter
  /// falls through to the empty-text check and is blanked like any other miss.
  /// </summary>
  public bool SetDropBoxValueAlternateWithFilter(string sDropBoxName, string sSelectValue, string sFilter, bool bWait)
{
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternate() accessed", 0);
    HTMLDocument htmlDocument = ieMain.Document as HTMLDocument;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    IEnumerator htmlEnumerator = htmlAllElements.GetEnumerator();

    while (htmlEnumerator.MoveNext())
    {
        IHTMLElement htmlElement = htmlEnumerator.Current as IHTMLElement;
        if ((htmlElement.tagName.ToUpper().Equals("OPTION"))
            && (htmlElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0)
            && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
        {
            while (htmlEnumerator.MoveNext())
            {
                IHTMLElement nextElement = htmlEnumerator.Current as IHTMLElement;
                if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText != null) && (nextElement.outerText != null))
                {                    
                    if ((nextElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) || (nextElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
                    {
                        // The filter is tested only when the value already matched, with the same
                        // case-insensitive substring rule.
                        if ((nextElement.innerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) >= 0) || (nextElement.outerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) >= 0))
                        {
                            WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                            WriteCaptureLogMessage("IE Driver method SelectDropBoxValueAlternateWithFilter() complete", 0);
                            htmlElement.innerText = nextElement.innerText;
                            htmlElement.outerText = nextElement.outerText;
                            return true;
                        }
                    }
                    // Reached by every option that did not return above, whether it matched the
                    // value or not.
                    if ((nextElement.innerText.Trim().Length == 0) && (nextElement.outerText.Trim().Length == 0))
                    {
                        WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
                        WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
                        return false;
                    }
                    else
                    {
                        nextElement.innerText = "";
                        nextElement.outerText = "";
                    }
                }
                else if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText == null) && (nextElement.outerText == null)) {  
                    // Same default case as SetDropBoxValueAlternate: null texts keep the current
                    // selection and return true.
                    WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
                    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
                    return true;
                }
            }
        }
    }
    WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
    return false;
}

/// <summary>
/// Looks up the select by name or id, creates an event object through the owning document's
/// IHTMLDocument4 and fires sEventName with it. The event is fired on that document, not on the
/// select element itself.
/// </summary>
public void FireEventForDropBox(string sDropBoxName, string sEventName, bool bWait) {

  HTMLDocument htmlDocument = ieMain.Document as HTMLDocument;
  // The as cast gives null when the name matches something other than a select, and the next line
  // then throws.
  HTMLSelectElement element = htmlDocument.all.item(sDropBoxName,0) as HTMLSelectElement;
  IHTMLDocument4 doc4 = element.document as IHTMLDocument4;
  object eventObject = null;
  // CreateEventObject takes an optional template by reference; null asks for a fresh event object.
  object objEvent = doc4.CreateEventObject(ref eventObject);
  doc4.FireEvent(sEventName, ref objEvent);

    if (bWait) {
	// Waits only when asked; the result of WaitForPage is ignored.
	WaitForPage();
    }

}

/// <summary>
/// Looks up the form by name or id and submits it. Always returns true; the recovery helper's
/// result is ignored.
/// </summary>
public bool SubmitFormByName(string sFormName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method SubmitFormByName() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    // The explicit cast throws InvalidCastException when the name belongs to an element that is
    // not a form.
    IHTMLFormElement htmlFormElement = (IHTMLFormElement) htmlDocument.all.item(sFormName,0);
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Submitting form '" + sFormName + "'", 0);
    htmlFormElement.submit();
    if (bWait)
    {
      WaitForPageForFormElementSubmit(sUrl, htmlFormElement);
      // A 2 second pause follows the recovery helper, as in the link methods.
      System.Threading.Thread.Sleep(2000);
    }
    WriteCaptureLogMessage("IE Driver method SubmitFormByName() complete", 0);
    return true;
  }

/// <summary>
/// Submits every form whose innerHTML contains sLegend, ignoring case, then waits once using the
/// last form submitted. Returns whether any form matched.
/// </summary>
public bool SubmitFormByLegend(string sLegend, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method SubmitFormByLegend() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    IHTMLFormElement htmlFormElement = null;
    bool bFound = false;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    { 
     // HTMLFormElementClass is the interop class of FORM elements, so this type test stands in for
     // a tag-name check.
     if ((htmlElement is HTMLFormElementClass) && (htmlElement != null))
      {
        if (htmlElement.innerHTML.ToUpper().IndexOf(sLegend.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Submitting form element with the legend '" + sLegend + "'",0);
          htmlFormElement = (IHTMLFormElement)htmlElement;
          // Submitting inside the loop means several matching forms are each submitted, in
          // document order.
          htmlFormElement.submit();
          bFound = true;
        }
      }
    }
    if (bWait)
    {
      // When no form matched, htmlFormElement is still null at this point and is passed on as
      // null.
      WaitForPageForFormElementSubmit(sUrl, htmlFormElement);
      System.Threading.Thread.Sleep(2000);
    }
    WriteCaptureLogMessage("IE Driver method SubmitFormByLegend() complete", 0);
    return bFound;
  }

/// <summary>
/// Search in document order. The first P whose outerHTML contains sFilter (ignoring case, past
/// position 0) arms bFoundFilter. The innerHTML of the next B element reached in the collection is
/// then returned, whether it lies inside that paragraph or later. Returns an empty string when
/// either one is missing.
/// </summary>
public string GetBoldTextContentsInParagraph(string sFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInParagraph() accessed", 0);
    bool bFoundFilter = false;
    string sResult = "";
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sInnerHTML;
    WriteCaptureLogMessage("Searching for filter '" + sFilter + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
      // Once the flag is armed, later paragraphs are no longer examined.
      if ((htmlElement.tagName.ToUpper().Equals("P")) && (bFoundFilter == false ))
      {
        sInnerHTML = htmlElement.outerHTML;
        if ((sInnerHTML != null) && (sInnerHTML.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
		{
			bFoundFilter = true;
		}
      }
      // B elements before the matching paragraph are passed over because the flag is still false.
      if (htmlElement.tagName.ToUpper().Equals("B"))
      {
        if (bFoundFilter == true)
	    {
          // The B element's innerHTML is returned as is, so nested markup comes back with the
          // text.
          sResult = htmlElement.innerHTML;
          break;
        }
      }
	}
    WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInParagraph() complete",0);
    return sResult;
  }

/// <summary>
/// Same procedure as GetBoldTextContentsInParagraph, with table cells (TD) in place of paragraphs.
/// </summary>
public string GetBoldTextContentsInTableData(string sFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInTableData() accessed", 0);
    bool bFoundFilter = false;
    string sResult = "";
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sInnerHTML;
    WriteCaptureLogMessage("Searching for filter '" + sFilter + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    { 
     // The first matching cell arms the flag, and no later cell is examined.
     if ((htmlElement.tagName.ToUpper().Equals("TD")) && (bFoundFilter == false))
      {
        sInnerHTML = htmlElement.outerHTML;
        if ((sInnerHTML != null) && (sInnerHTML.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
        {
          bFoundFilter = true;
        }
      }
      if (htmlElement.tagName.ToUpper().Equals("B"))
      {
        if (bFoundFilter)
        {
          sResult = htmlElement.innerHTML;
          break;
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInTableData() complete",0);
    return sResult;
  }

/// <summary>
/// Case-insensitive substring search over each element's innerText. The outermost elements hold all
/// of the page's text, so any visible occurrence is found early in the scan. An empty sMessage is
/// found at the first element that has text.
/// </summary>
public bool CheckPageForMessage(string sMessage)
  {
    WriteCaptureLogMessage("IE Driver method CheckPageForMessage() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;    
    WriteCaptureLogMessage("Searching for message string '" + sMessage + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
      	// Elements that report null for innerText are skipped before the comparison.
      	if ((htmlElement.innerText != null) && (htmlElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0))
	    {
          WriteCaptureLogMessage("Found message string '" + sMessage + "'", 0);
          WriteCaptureLogMessage("IE Driver method CheckPageForMessage() complete",0);
          return true;
        }
      
	}
    WriteCaptureLogMessage("Message string '" + sMessage + "' was not found", 0);
    WriteCaptureLogMessage("IE Driver method CheckPageForMessage() complete", 0);
    return false;
  }

/// <summary>
/// Same search as CheckPageForMessage, with its own wording in the log.
/// </summary>
public bool CheckPageForError(string sErrorMessage)
  {
    WriteCaptureLogMessage("IE Driver method CheckPageForError() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;    
    WriteCaptureLogMessage("Searching for error string '" + sErrorMessage + "'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
      	if ((htmlElement.innerText != null) && (htmlElement.innerText.ToUpper().IndexOf(sErrorMessage.ToUpper()) >= 0))
	    {
          WriteCaptureLogMessage("Found error string '" + sErrorMessage + "'", 0);
          WriteCaptureLogMessage("IE Driver method CheckPageForError() complete",0);
          return true;
        }
      
	}
    WriteCaptureLogMessage("Error string '" + sErrorMessage + "' was not found", 0);
    WriteCaptureLogMessage("IE Driver method CheckPageForError() complete", 0);
    return false;
  }

/// <summary>
/// Writes the body's rendered text to the file, replacing any existing content. StreamWriter writes
/// UTF-8 by default.
/// </summary>
public void CreateTextFileFromDocument(string sFilePathName)
  {
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocument() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    StreamWriter Writer = new StreamWriter(sFilePathName);
    Writer.Write(htmlDocument.body.innerText);
    // The file is closed right after the single write.
    Writer.Close();
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocument() complete", 0);
  }

/// <summary>
/// Drops everything up to and including the first occurrence of sTrim. With the body "Menu Home
/// START Report" and sTrim "START", the index is 10, so 15 characters are removed and " Report" is
/// written. When sTrim is absent the whole text is written.
/// </summary>
public void CreateTextFileFromDocumentTrimed(string sFilePathName, string sTrim)
  {
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocumentTrimed() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    string sRawBodyText = htmlDocument.body.innerText;
    int iTrimIndex = sRawBodyText.IndexOf(sTrim);
    // Remove(0, index + length) also drops the marker itself, not only the text before it.
    string sTrimedText = (iTrimIndex < 0) ? sRawBodyText : sRawBodyText.Remove(0, iTrimIndex + sTrim.Length);
    StreamWriter Writer = new StreamWriter(sFilePathName);
    Writer.Write(sTrimedText);
    Writer.Close();
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocumentTrimed() complete", 0);
  }

/// <summary>
/// Writes the body's innerHTML, not the whole document, so content of the head is left out.
/// </summary>
public void CreateHtmlFileFromDocument(string sFilePathName)
  {
    WriteCaptureLogMessage("IE Driver method CreateHtmlFileFromDocument() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    StreamWriter Writer = new StreamWriter(sFilePathName);
    Writer.Write(htmlDocument.body.innerHTML);
    Writer.Close();
    WriteCaptureLogMessage("IE Driver method CreateHtmlFileFromDocument() complete", 0);
  }

/// <summary>
/// For each anchor, adds its outerHTML once for every file type found in it past position 0,
/// ignoring case. An anchor that matches both ".pdf" and "pdf" is therefore added twice. Results
/// are appended to the caller's list, which is not cleared first.
/// </summary>
public void GetFileNames(ArrayList alFileNames, ArrayList alFileTypes)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNames() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          // Each entry of alFileTypes must be a string or null; null entries are skipped by the
          // check below.
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.outerHTML + "'",0);
              alFileNames.Add(htmlElement.outerHTML);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNames() complete", 0);
  }

/// <summary>
/// Same scan as GetFileNames, but collects innerHTML, the anchor's content, instead of its full
/// markup.
/// </summary>
public void GetExactFileNames(ArrayList alFileNames, ArrayList alFileTypes)
  {
    WriteCaptureLogMessage("IE Driver method GetExactFileNames() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
              alFileNames.Add(htmlElement.innerHTML);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetExactFileNames() complete", 0);
  }

/// <summary>
/// Adds innerHTML to alFileNames and outerHTML to alFileLinks in the same step, so entries at the
/// same index come from the same anchor.
/// </summary>
public void GetFileNamesAndLinks(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinks() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
              alFileNames.Add(htmlElement.innerHTML);
              alFileLinks.Add(htmlElement.outerHTML);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinks() complete", 0);
  }

  /// <summary>
  /// Hashtable version keyed by the anchor's innerText, with its outerHTML as the value. An anchor
  /// text seen again overwrites the earlier entry, and a null innerText makes the indexer throw
  /// ArgumentNullException.
  /// </summary>
  public void GetFileNamesAndLinks(ArrayList alFileTypes, Hashtable htFileList)
{
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinks() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;    
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
        if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
            sOuterHTML = htmlElement.outerHTML;
            foreach (string sFileType in alFileTypes)
            {
                if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
                {
                    WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'", 0);
                    string sKey = htmlElement.innerText;
                    string sValue = htmlElement.outerHTML;
                    // The indexer adds or replaces; unlike Add it does not throw on a duplicate
                    // key.
                    htFileList[sKey] = sValue;
                }
            }
        }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinks() complete", 0);
}

  /// <summary>
  /// Requires both a file type and an entry of alDateRange in the anchor's outerHTML (past position
  /// 0, ignoring case). Keys and overwriting follow the two-argument overload.
  /// </summary>
  public void GetFileNamesAndLinks(ArrayList alFileTypes, ArrayList alDateRange, Hashtable htFileList)
{
    WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
        if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
            sOuterHTML = htmlElement.outerHTML;
            foreach (string sFileType in alFileTypes)
            {
                if ((sFileType != null))
                {
                    // Every date entry is tested against every file type, so an anchor matching
                    // several pairs is written several times under the same key.
                    foreach(string sDateText in alDateRange){
                        if ((sDateText!=null) && ((sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0 ) && (sOuterHTML.ToUpper().IndexOf(sDateText.ToUpper()) > 0)))
                    {
                        WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'", 0);
                        string sKey = htmlElement.innerText;
                        string sValue = htmlElement.outerHTML;
                        htFileList[sKey] = sValue;
                    }
                    }
                }
            }
        }
    }
    WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() complete", 0);
}

  /// <summary>
  /// Walks document.links instead of every element. Stores innerText as the key and the href IE
  /// reports as the value, overwriting repeated keys.
  /// </summary>
  public void GetFileNamesAndLinksHref(ArrayList alFileTypes, Hashtable htFileList)
  {        
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksHref() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    // The foreach casts every entry of the links collection to HTMLAnchorElement.
    foreach (HTMLAnchorElement myHref in htmlDocument.links)
    {
        string sOuterHTML = myHref.outerHTML;
        string sInnerHTML = myHref.innerHTML;
        string sOuterText = myHref.outerText;
        string sInnerText = myHref.innerText;
        string sHref = myHref.href;

        foreach (string sFileType in alFileTypes)
        {
            // The file type is matched against outerHTML past position 0, ignoring case, as in the
            // other file scans.
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
            {
                WriteCaptureLogMessage("Found file name '" + sInnerHTML + "'", 0);
                string sKey = sInnerText;
                string sValue = sHref;
                htFileList[sKey] = sValue;
            }
        }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksHref() complete", 0);
}

/// <summary>
/// Fills parallel lists with innerHTML and outerHTML for anchors containing a file type and
/// sFilter, both found past position 0 and ignoring case.
/// </summary>
public void GetFileNamesAndLinksWithFilter(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, string sFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksWithFilter() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0) && (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
              alFileNames.Add(htmlElement.innerHTML);
              alFileLinks.Add(htmlElement.outerHTML);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksWithFilter() complete", 0);
  }

/// <summary>
/// Same as the filtered version, but sFilter must be absent. An empty sFilter is found everywhere,
/// so it excludes every anchor.
/// </summary>
public void GetFileNamesAndLinksWithoutFilter(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, string sFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksWithoutFilter() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0) && (sOuterHTML.ToUpper().IndexOf(sFilter.ToUpper()) < 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
              alFileNames.Add(htmlElement.innerHTML);
              alFileLinks.Add(htmlElement.outerHTML);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksWithoutFilter() complete", 0);
  }

/// <summary>
/// Collects the full markup of anchors that contain a file type past position 0 and do not contain
/// sExcludeFilter, both tests ignoring case.
/// </summary>
public void GetFilteredFileLinksByAnchor(ArrayList alFileLinks, ArrayList alFileTypes, string sExcludeFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetFilteredFileLinksByAnchor() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0) && (sOuterHTML.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
          {
            WriteCaptureLogMessage("Found file name '" + htmlElement.outerHTML + "'",0);
            alFileLinks.Add(htmlElement.outerHTML);
          }
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetFilteredFileLinksByAnchor() complete", 0);
  }

/// <summary>
/// Same test as GetFilteredFileLinksByAnchor, collecting the anchor's innerHTML instead.
/// </summary>
public void GetFilteredFileNamesByAnchor(ArrayList alFileNames, ArrayList alFileTypes, string sExcludeFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetFilteredFileNamesByAnchor() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = htmlElement.outerHTML;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0) && (sOuterHTML.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
          {
            WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
            alFileNames.Add(htmlElement.innerHTML);
          }
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetFilteredFileNamesByAnchor() complete", 0);
  }

/// <summary>
/// Same test applied to B elements instead of anchors, collecting their innerHTML.
/// </summary>
public void GetFilteredFileNamesByBoldText(ArrayList alFileNames, ArrayList alFileTypes, string sExcludeFilter)
  {
    WriteCaptureLogMessage("IE Driver method GetFilteredFileNamesByBoldText() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("B"))
      {
        sOuterHTML = htmlElement.outerHTML;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0) && (sOuterHTML.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
          {
            WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
            alFileNames.Add(htmlElement.innerHTML);
          }
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetFilteredFileNamesByBoldText() complete", 0);
  }

/// <summary>
/// Tests the anchor's innerHTML (held in sOuterHTML). It must contain a file type and an entry of
/// alRange, both with &gt;= 0 and ignoring case. One entry is added for each matching pair of type
/// and range, so duplicates are possible.
/// </summary>
public void GetFileNamesByAnchorAndRange(ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesByAnchorAndRange() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML;
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        // Only the anchor's content is tested here, so an href alone cannot produce a match.
        sOuterHTML = htmlElement.innerHTML;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
          {
            foreach (string sRange in alRange)
            {
              if ((sRange != null) && (sOuterHTML.ToUpper().IndexOf(sRange.ToUpper()) >= 0))
              {
                WriteCaptureLogMessage("Found file name '" + sOuterHTML + "'",0);
                alFileNames.Add(sOuterHTML);
              }
            }
          }
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesByAnchorAndRange() complete", 0);
  }

/// <summary>
/// Pairs anchors with the table cells that follow them. An anchor whose innerHTML contains a file
/// type arms bFoundFileType, and each later TD whose innerHTML contains an entry of alRange adds
/// that anchor's innerText. The flag is reset only at the next anchor.
/// </summary>
public void GetFileNamesByTableAndRange(ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesByTableAndRange() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML = "";
    string sInnerHTML = "";
    string sInnerText = "";
    bool bFoundFileType = false;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        // Reset at every anchor, so a cell is judged only by the most recent anchor.
        bFoundFileType = false;
        sOuterHTML = htmlElement.outerHTML;
        sInnerHTML = htmlElement.innerHTML;
        sInnerText = htmlElement.innerText;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sInnerHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
          {
            bFoundFileType = true;
          }
        }
      }
      // A TD reached before any anchor does nothing, because the flag starts false.
      if (htmlElement.tagName.ToUpper().Equals("TD"))
      {
        if (bFoundFileType == true)
        {
          sOuterHTML = htmlElement.outerHTML;
          string sRangeElement = htmlElement.innerHTML;
          foreach (string sRange in alRange)
          {
            if ((sRange != null) && (sRangeElement.ToUpper().IndexOf(sRange.ToUpper()) >= 0))
            {
              WriteCaptureLogMessage("Found file name '" + sInnerText + "'",0);
              alFileNames.Add(sInnerText);
              // Clears the captured texts after an entry is added. bFoundFileType stays set until
              // the next anchor.
              sInnerHTML = "";
              sInnerText = "";
              sRangeElement = "";
            }
          }
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesByTableAndRange() complete", 0);
  }

/// <summary>
/// Same pairing as GetFileNamesByTableAndRange, adding the anchor's innerText and outerHTML to
/// parallel lists.
/// </summary>
public void GetFileNamesAndLinksByTableAndRange(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, ArrayList alRange)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksByTableAndRange() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument) ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    string sOuterHTML = "";
    string sInnerHTML = "";
    string sInnerText = "";
    string sOuterText = "";
    bool bFoundFileType = false;
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        bFoundFileType = false;
        sOuterHTML = htmlElement.outerHTML;
        sOuterText = htmlElement.outerText;
        sInnerHTML = htmlElement.innerHTML;
        sInnerText = htmlElement.innerText;
        foreach (string sFileType in alFileTypes)
        {
          if ((sFileType != null) && (sInnerHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
          {
            bFoundFileType = true;
          }
        }
      }
      if (htmlElement.tagName.ToUpper().Equals("TD"))
      {
        if (bFoundFileType == true)
        {
          string sRangeElement = htmlElement.innerHTML;
          foreach (string sRange in alRange)
          {
            if ((sRange != null) && (sRangeElement.ToUpper().IndexOf(sRange.ToUpper()) >= 0))
            {
              WriteCaptureLogMessage("Found file name '" + sInnerText + "'",0);
              alFileNames.Add(sInnerText);
              // The two adds happen together, keeping the lists index-aligned.
              alFileLinks.Add(sOuterHTML);
              sInnerHTML = "";
              sInnerText = "";
              sRangeElement = "";
              sOuterHTML = "";
            }
          }
        }
      }
     }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksByTableAndRange() complete", 0);
    }

/// <summary>
/// Reads a table in which each file spans several cells whose span ids share a prefix. A date cell
/// whose text contains one of alFileDates sets sFileID to its span id up to the last underscore.
/// Name and type cells whose span ids contain that prefix set the name and type flags. A
/// VIEW/DOWNLOAD link cell containing the prefix supplies the href. If all four flags are set when
/// the link cell is reached, the name and link are added to htFileList, and the flags are then
/// cleared for the next group.
/// </summary>
public void GetFileNamesAndLinksFromMultiTable(ArrayList alFileDates, ArrayList alFileTypes, Hashtable htFileList)
{
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() accessed", 0);
    HTMLDocument htmlDocument = (HTMLDocument)ieMain.Document;
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    // The four flags persist across cells and rows and are cleared only at a link cell, so the
    // cells of one file may span rows.
    bool bFoundDate = false;
    bool bFoundFileType = false;
    bool bFoundFileName = false;
    bool bFoundLink = false;
    string sFileName = "";
    string sFileLink = "";
    // The prefix shared by a file's span ids; it starts empty and keeps its last value until
    // another date cell matches.
    string sFileID = "";
    foreach (IHTMLElement htmlElement in htmlAllElements)
    {
        //check table        
        if (htmlElement.tagName.ToUpper().Equals("TABLE"))
        {
            // Only direct children are walked, level by level: TABLE, then TBODY, then TR, then
            // TD.
            IHTMLElementCollection htmlTableChildren = (IHTMLElementCollection)htmlElement.children;
            foreach (IHTMLElement htmlTableElement in htmlTableChildren)
            {
                //check table body
                if (htmlTableElement.tagName.ToUpper().Equals("TBODY"))
                {
                    IHTMLElementCollection htmlTableBodyChildren = (IHTMLElementCollection)htmlTableElement.children;
                    foreach (IHTMLElement htmlTableBodyElement in htmlTableBodyChildren)
                    {
                        //check table row
                        if (htmlTableBodyElement.tagName.ToUpper().Equals("TR"))
                        {
                            IHTMLElementCollection htmlTableRowChildren = (IHTMLElementCollection)htmlTableBodyElement.children;
                            foreach (IHTMLElement htmlTableRowElement in htmlTableRowChildren)
                            {
                                //check table data
                                if (htmlTableRowElement.tagName.ToUpper().Equals("TD"))
                                {
                                    // All four texts are read, but only the inner ones drive the
                                    // tests below.
                                    string sOuterTableRowHTML = htmlTableRowElement.outerHTML;
                                    string sOuterTableRowTEXT = htmlTableRowElement.outerText;
                                    string sInnerTableRowHTML = htmlTableRowElement.innerHTML;
                                    string sInnerTableRowTEXT = htmlTableRowElement.innerText;
                                    
                                    // A cell with null markup or text is skipped entirely.
                                    if ((sInnerTableRowHTML != null) && (sInnerTableRowTEXT != null ))
                                    {                                       
                                        //check for fileDate tags
                                        if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILEDATE"))) {
                                            // A date cell is one whose innerHTML starts with a
                                            // span and mentions FILEDATE anywhere, for example in
                                            // the span's id or class.
                                            bFoundDate = false;
                                            foreach (string sFileDate in alFileDates)
                                            {
                                                // Substring test, ignoring case, against each wanted
                                                // date.
                                                if ((sFileDate != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileDate.ToUpper())))
                                                {
                                                    // The foreach below casts every descendant of the
                                                    // cell to IHTMLSpanElement, so a cell holding any
                                                    // other element throws InvalidCastException.
                                                    IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                    foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                    {
                                                        IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                        // Keeps the id up to the last underscore: "f12_date"
                                                        // gives "f12". For an id without an underscore
                                                        // LastIndexOf returns -1, and Substring throws.
                                                        sFileID = htmlDateIdElement.id.Substring(0, htmlDateIdElement.id.LastIndexOf('_'));
                                                        bFoundDate = true;
                                                    }
                                                }
                                               }//finished iterating over file dates
                                        }//found date TD tag element                         
                                        
                                        //check for fileName tags
                                    if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILENAME")))
                                    {
                                        // Cleared before testing, so a name cell that matches
                                        // nothing leaves the flag false.
                                        bFoundFileName = false;
                                        foreach(string sFileType in alFileTypes)
                                        {
                                            if ((sFileType != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileType.ToUpper()))){
                                                IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                    foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                    {
                                                        IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                        // Contains, not equality: while sFileID is still
                                                        // empty every id matches, and the prefix "f1" also
                                                        // matches "f12_name".
                                                        if (htmlDateIdElement.id.Contains(sFileID))
                                                        {
                                                            bFoundFileName = true;
                                                            // The name is the cell's whole rendered text.
                                                            sFileName = sInnerTableRowTEXT;
                                                        }                                                        
                                                    }                                               
                                            }
                                        }//finsihed iterating over file names
                                    }//found filename element                                       
                                
                                    //check for filetype td
                                    if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILETYPE")))
                                    {
                                        // The type cell is tested against the same alFileTypes
                                        // list as the name cell.
                                        bFoundFileType = false;
                                        foreach (string sFileType in alFileTypes)
                                        {
                                            if ((sFileType != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileType.ToUpper())))
                                            {
                                                IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                    foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                    {
                                                        IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                        if (htmlDateIdElement.id.Contains(sFileID))
                                                        {
                                                            bFoundFileType = true;
                                                        }                                                        
                                                    }                                               
                                            }
                                        }//finsihed iterating over file types
                                    }//found filetype element

                                    //check for link td                                                                                 
                                    if ((sInnerTableRowHTML.ToUpper().StartsWith("<A")) && (sInnerTableRowTEXT.ToUpper().Contains("VIEW/DOWNLOAD")))
                                    {
                                        // The length test keeps an empty prefix from matching
                                        // every link cell.
                                        if ((sInnerTableRowHTML.Contains(sFileID)) && (sFileID.Length > 0))
                                        {
                                            IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.children;
                                            foreach (IHTMLAnchorElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                            {
                                                // With several children the last anchor's href wins.
                                                // The foreach cast throws if a child is not an
                                                // anchor.
                                                sFileLink = htmlTableRowElementChild.href;
                                            }
                                            bFoundLink = true;
                                        }//finished checking to see if there is any link data

                                        // All four flags must be set when the link cell is
                                        // reached, so the date, name and type cells must come
                                        // before the link cell in iteration order.
                                        if (bFoundDate && bFoundFileName != false && bFoundFileType != false && bFoundLink != false)
                                        {
                                            int i = 1;
                                            // A name collision is resolved by appending a digit. i
                                            // stays 1, so "report" becomes "report1", and a
                                            // further collision gives "report11".
                                            while (htFileList.ContainsKey(sFileName))
                                            {
                                                sFileName = sFileName.Trim() + i.ToString();
                                            }
                                            // Add, not the indexer, so the loop above has to
                                            // guarantee a new key.
                                            htFileList.Add(sFileName, sFileLink);
                                        }
                                        //finished puteting all the data into place 
                                        bFoundDate = false;
                                        // Flags are cleared at every link cell, matched or not, so
                                        // each file group needs its own date, name and type cells
                                        // before its link.
                                        bFoundFileName = false;
                                        bFoundFileType = false;
                                        bFoundLink = false;           
                                    }//found the link element
                                    }//checked to see if table data is empty               
                                }//found table data tag element
                            }//iterating over TR tag elements
                        }//found TR tag element
                    } //iterate over TBODY tag element
                }//found tbody tag element                                
            }//iterating over table tag elements
        }// found table tag element
    }//iterating over all the elements on the web page
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() complete", 0);
}//method complete


    /// <summary>
    /// Runs a document command through execCommand, with the user interface off and a null value,
    /// for commands such as "SelectAll".
    /// </summary>
    public void ExecuteCommand(string sCommandToExecute, bool bWait) {
        object objShellOption = null;
        HTMLDocument doc = ieMain.Document as HTMLDocument;
        // The document is obtained with an as cast, so a non-HTML document makes this call throw
        // NullReferenceException.
        doc.execCommand(sCommandToExecute, false, objShellOption);

        if (bWait)
        {
            WaitForPage();
        }
    }

    /// <summary>
    /// Runs script text through the window obtained from document.Script, with "javascript" as the
    /// language.
    /// </summary>
    public void ExecuteJavaScript(string ScriptToExecute, bool bWait) {
        HTMLDocument doc = ieMain.Document as HTMLDocument;
        HTMLWindow2 win = doc.Script as HTMLWindow2;
        // execScript evaluates the text in the page's global scope, so functions it defines remain
        // available to later calls.
        win.execScript(ScriptToExecute, "javascript");

        if (bWait)  {
            WaitForPage();
        }
    }

    /// <summary>
    /// Same as ExecuteJavaScript, but gets the window through parentWindow.
    /// </summary>
    public void ExecuteJavaScript2(string ScriptToExecute, bool bWait)
    {
        HTMLDocument doc = ieMain.Document as HTMLDocument;
        HTMLWindow2 win = doc.parentWindow as HTMLWindow2;
        win.execScript(ScriptToExecute, "javascript");

        if (bWait)
        {
            WaitForPage();
        }
    }

    /// <summary>
    /// Does not evaluate script text. InvokeMember uses the string as the name of a global function
    /// on the script object and calls it without arguments, so "init" calls init().
    /// </summary>
    public void ExecuteJavaScript3(string ScriptToExecute, bool bWait)
    {        
        HTMLDocument doc = ieMain.Document as HTMLDocument;
        object scr = doc.Script;
        // Late-bound call through reflection, which for a COM object goes through IDispatch by
        // name; an unknown name throws.
        scr.GetType().InvokeMember(ScriptToExecute, System.Reflection.BindingFlags.InvokeMethod, null, scr, null);

        if (bWait)
        {
            WaitForPage();
        }
    }

    /// <summary>
    /// Finds the frame or iframe element by name or id in the top document and reads its document
    /// through IWebBrowser2. The cast chain throws if the name matches anything else.
    /// </summary>
    protected IHTMLDocument2 GetDocument2FromFrame(string sFrameName)
    {
        IHTMLDocument2 doc = (IHTMLDocument2)ieMain.Document;
        HTMLFrameBase frame = (HTMLFrameBase)doc.all.item(sFrameName, 0);
        IWebBrowser2 browser2 = (IWebBrowser2)frame;
        // The result is the frame's own document, so later lookups search only inside that frame.
        doc = (IHTMLDocument2)browser2.Document;
        return doc;
    }

    /// <summary>
    /// Descends one frame per list entry, each looked up in the document reached so far. The list
    /// ["outer", "inner"] returns inner's document; an empty list returns the top document.
    /// </summary>
    protected IHTMLDocument2 GetDocument2FromFrameList(ArrayList alFrameList)
    {
        IHTMLDocument2 doc = (IHTMLDocument2)ieMain.Document;
        foreach (string sFrameName in alFrameList)
        {
            // Each name must exist in the document reached by the previous step, so the list
            // follows the nesting from the outside in.
            HTMLFrameBase frame = (HTMLFrameBase)doc.all.item(sFrameName, 0);
            IWebBrowser2 browser2 = (IWebBrowser2)frame;
            doc = (IHTMLDocument2)browser2.Document;
        }
        return doc;
    }

    /// <summary>
    /// Frame version of GetElement: the input must be the first element of that name or id inside
    /// the frame.
    /// </summary>
    protected HTMLInputElement GetElementInFrame(string sFrameName, string sElementName)
    {
        WriteCaptureLogMessage("IE Driver method GetElementInFrame() accessed", 0);
        IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
        WriteCaptureLogMessage("IE Driver method GetElementInFrame() complete", 0);
        return (HTMLInputElement)doc.all.item(sElementName, 0);
    }

    /// <summary>
    /// Same lookup after descending through the frame list.
    /// </summary>
    protected HTMLInputElement GetElementInFrameList(ArrayList alFrameList, string sElementName)
    {
        WriteCaptureLogMessage("IE Driver method GetElementInFrameList() accessed", 0);
        IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
        WriteCaptureLogMessage("IE Driver method GetElementInFrameList() complete", 0);
        return (HTMLInputElement)doc.all.item(sElementName, 0);
    }

    /// <summary>
    /// Passes the index to item as a string. The loops below use this to step through elements
    /// sharing a name until item yields null.
    /// </summary>
    protected HTMLInputElement GetElementByIndexInFrame(string sFrameName, string sElementName, int iElementIndex)
    {
        WriteCaptureLogMessage("IE Driver method GetElementInFrame() accessed", 0);
        IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
        WriteCaptureLogMessage("IE Driver method GetElementInFrame() complete", 0);
        return (HTMLInputElement)doc.all.item(sElementName, iElementIndex.ToString());
    }

  /// <summary>
  /// ClickButton inside a frame. The address recorded is the top window's, so recovery compares the
  /// browser address, not the frame's.
  /// </summary>
  public bool ClickButtonInFrame(string sFrameName, string sButtonName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickButtonInFrame() accessed",0);
    HTMLInputElement inputElement = GetElementInFrame(sFrameName, sButtonName);
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
    inputElement.setActive();
    WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
    inputElement.clearAttributes();
    WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
    inputElement.click();
    if (bWait)
    {
      WaitForPageForInputElementClick(sUrl, inputElement);
    }
    WriteCaptureLogMessage("IE Driver method ClickButtonInFrame() complete",0);
    return true;
  }

  /// <summary>
  /// Tries elements named sButtonName at index 0, 1, 2 and so on, and clicks the first whose value
  /// equals sButtonValue exactly (ordinal, case-sensitive). Stops at the first index with no
  /// element and returns whether a click happened.
  /// </summary>
  public bool ClickButtonWithValueInFrame(string sFrameName, string sButtonName, string sButtonValue, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickButtonWithValueInFrame() accessed",0);
    int iElementIndex = 0;
    bool bFound = false;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    HTMLInputElement inputElement = GetElementByIndexInFrame(sFrameName, sButtonName, iElementIndex);
    // Ends either after a click or when the index runs past the last element of that name.
    while ((inputElement != null) && (bFound == false))
    {
      // String.Equals is ordinal and case-sensitive, so "Save" does not match "SAVE".
      if (inputElement.value.Equals(sButtonValue))
      {
        WriteCaptureLogMessage("Setting active button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
        inputElement.setActive();
        WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
        inputElement.clearAttributes();
        WriteCaptureLogMessage("Clicking on button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
        inputElement.click();
        if (bWait)
        {
          WaitForPageForInputElementClick(sUrl, inputElement);
        }
        bFound = true;
      }
      // The index is advanced even after a click, but the loop ends because bFound is now true.
      iElementIndex = iElementIndex + 1;
      inputElement = GetElementByIndexInFrame(sFrameName, sButtonName, iElementIndex);
    }
    WriteCaptureLogMessage("IE Driver method ClickButtonWithValueInFrame() complete",0);
    return bFound;
  }

/// <summary>
/// Adds the requirement that sButtonText occurs somewhere in the element's outerHTML, ignoring
/// case, besides the exact value.
/// </summary>
public bool ClickButtonWithValueAndTextInFrame(string sFrameName, string sButtonName, string sButtonValue, string sButtonText, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickButtonWithValueAndTextInFrame() accessed",0);
    int iElementIndex = 0;
    bool bFound = false;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    HTMLInputElement inputElement = GetElementByIndexInFrame(sFrameName, sButtonName, iElementIndex);
    while ((inputElement != null) && (bFound == false))
    {
      if ((inputElement.value.Equals(sButtonValue)) && (inputElement.outerHTML.ToUpper().IndexOf(sButtonText.ToUpper()) >= 0))
      {
        WriteCaptureLogMessage("Setting active button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
        inputElement.setActive();
        WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
        inputElement.clearAttributes();
        WriteCaptureLogMessage("Clicking on button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
        inputElement.click();
        if (bWait)
        {
          WaitForPageForInputElementClick(sUrl, inputElement);
        }
        bFound = true;
      }
      iElementIndex = iElementIndex + 1;
      inputElement = GetElementByIndexInFrame(sFrameName, sButtonName, iElementIndex);
    }
    WriteCaptureLogMessage("IE Driver method ClickButtonWithValueAndTextInFrame() complete",0);
    return bFound;
  }
  

 /// <summary>
 /// ClickButton at the end of a frame list. The element must exist, or setActive throws.
 /// </summary>
 public bool ClickButtonInFrameList(ArrayList alFrameList, string sButtonName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickButtonInFrameList() accessed",0);
    HTMLInputElement inputElement = GetElementInFrameList(alFrameList, sButtonName);
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
    inputElement.setActive();
    WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
    inputElement.clearAttributes();
    WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
    inputElement.click();
    if (bWait)
    {
      WaitForPageForInputElementClick(sUrl, inputElement);
    }
    WriteCaptureLogMessage("IE Driver method ClickButtonInFrameList() complete",0);
    return true;
  }
/// <summary>
/// ClickLink within one frame, stopping at the first match. The recovery helper compares the
/// top-level address, which a navigation inside the frame alone does not change.
/// </summary>
public bool ClickLinkInFrame(string sFrameName, string sLinkName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickLinkInFrame() accessed",0);
    bool bFound = false;
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection anchorElements = doc.all;
    // The top-level address, used by the recovery helper.
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    IHTMLElement anchorElement;
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' in frame '" + sFrameName + "'", 0);
    foreach (IHTMLElement anchorLocation in anchorElements)
    { 
      anchorElement = anchorLocation;
      if (anchorElement.tagName.ToUpper().Equals("A"))
      {
        sOuterHTML = anchorElement.outerHTML;
        if (sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "' in frame '" + sFrameName + "'", 0);
          System.Threading.Thread.Sleep(3000);
          anchorElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, anchorElement);
            System.Threading.Thread.Sleep(2000);
          }
          bFound = true;
          // break ends the scan after the first click.
          break;
        }
      }
	 }
    if (!bFound)
    {
      WriteCaptureLogMessage("Link '" + sLinkName + "' not found in frame '" + sFrameName + "'", 0);
    }
    WriteCaptureLogMessage("IE Driver method ClickLinkInFrame() complete",0);
    return bFound;
  }

 /// <summary>
 /// Same link search as ClickLinkInFrame, run in the document reached through the frame list.
 /// </summary>
 public bool ClickLinkInFrameList(ArrayList alFrameList, string sLinkName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickLinkInFrameList() accessed",0);
    bool bFound = false;
    IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
    IHTMLElementCollection htmlAllElements = doc.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    WriteCaptureLogMessage("Searching for link '" + sLinkName + "' in frame list", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
      if (htmlElement.tagName.ToUpper().Equals("A"))
      {
        string sOuterHTML = htmlElement.outerHTML;
        if (sOuterHTML.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "' in frame list", 0);
          System.Threading.Thread.Sleep(3000);
          htmlElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, htmlElement);
            System.Threading.Thread.Sleep(2000);
          }
          bFound = true;
          break;
        }
      }
	}
    if (!bFound)
    {
      WriteCaptureLogMessage("Link '" + sLinkName + "' not found in frame list", 0);
    }
    WriteCaptureLogMessage("IE Driver method ClickLinkInFrameList() complete",0);
    return bFound;
  }

/// <summary>
/// Clicks the first IMG in the frame whose outerHTML contains sImageId, ignoring case, so the src
/// or alt text can match as well as the id.
/// </summary>
public bool ClickImageInFrame(string sFrameName, string sImageId, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickImageInFrame() accessed",0);
    bool bFound = false;
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection anchorElements = doc.all;
    string sUrl = GetLocationUrl();
    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
    IHTMLElement anchorElement;
    string sOuterHTML;
    WriteCaptureLogMessage("Searching for image '" + sImageId + "' in frame '" + sFrameName + "'", 0);
    foreach (IHTMLElement anchorLocation in anchorElements)
    { 
      anchorElement = anchorLocation;
      if (anchorElement.tagName.ToUpper().Equals("IMG"))
      {
        sOuterHTML = anchorElement.outerHTML;
        // The >= 0 test allows a match anywhere in the image's markup.
        if (sOuterHTML.ToUpper().IndexOf(sImageId.ToUpper()) >= 0)
        {
          WriteCaptureLogMessage("Image found, clicking image '" + sImageId + "' in frame '" + sFrameName + "'", 0);
          System.Threading.Thread.Sleep(3000);
          anchorElement.click();
          if (bWait)
          {
            WaitForPageForElementClick(sUrl, anchorElement);
            System.Threading.Thread.Sleep(2000);
          }
          bFound = true;
          break;
        }
      }
	 }
    if (!bFound)
    {
      WriteCaptureLogMessage("Image '" + sImageId + "' not found in frame '" + sFrameName + "'", 0);
    }
    WriteCaptureLogMessage("IE Driver method ClickImageInFrame() complete",0);
    return bFound;
  }

  /// <summary>
  /// Clicks every INPUT in the frame whose outerHTML contains sCheckBoxName, matching
  /// case-sensitively past position 0, with no break after a match.
  /// </summary>
  public void ClickCheckBoxInFrame(string sFrameName, string sCheckBoxName, bool bWait)
  {
    WriteCaptureLogMessage("IE Driver method ClickCheckBoxInFrame() accessed",0);
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection anchorElements = doc.all;
    string sOuterHTML;
    foreach (IHTMLElement anchorLocation in anchorElements)
    { 
     if (anchorLocation.tagName.Equals("INPUT"))
      {
       sOuterHTML = anchorLocation.outerHTML;
       if (sOuterHTML.IndexOf(sCheckBoxName) > 0 )
       {
          WriteCaptureLogMessage("Found check box '" + sOuterHTML + "' in frame '" + sFrameName + "', clicking it", 0);
          anchorLocation.click();
          if (bWait)
          {
            WaitForPage();
            System.Threading.Thread.Sleep(2000);
          }
       }
      }
    }
    WriteCaptureLogMessage("IE Driver method ClickCheckBoxInFrame() complete", 0);
  }

  /// <summary>
  /// Compares each INPUT's name and value, ignoring case, and clicks every match. Always returns
  /// true.
  /// </summary>
  public bool ClickRadioButtonInFrameList(ArrayList alFrameList, string sRadioButtonName, string sRadioButtonValue, bool bWait)
  {
      WriteCaptureLogMessage("IE Driver method ClickCheckBoxInFrameList() accessed", 0);
      IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
      IHTMLElementCollection anchorElements = doc.all;
      foreach (IHTMLElement anchorLocation in anchorElements)
      {
          if (anchorLocation.tagName.Equals("INPUT"))
          {
              // The as cast gives null for an element that does not implement the input interface,
              // and the next line would then throw.
              IHTMLInputElement inputElem = anchorLocation as IHTMLInputElement;
              // Equality after upper-casing: both the name and the value must match in full, not
              // as substrings.
              if (inputElem.name.ToUpper().Equals(sRadioButtonName.ToUpper()) && (inputElem.value.ToUpper().Equals(sRadioButtonValue.ToUpper())))
              {
                  WriteCaptureLogMessage("Found radio button '" + sRadioButtonName + "' with value '" + sRadioButtonValue + "' in frame list, clicking it", 0);
                  anchorLocation.click();
                  if (bWait)
                  {
                      WaitForPage();
                      System.Threading.Thread.Sleep(2000);
                  }
              }
          }
      }
      WriteCaptureLogMessage("IE Driver method ClickCheckBoxInFrameList() complete", 0);
      return true;
  }

  /// <summary>
  /// SetEditBoxValue inside a frame: focus first, then a direct assignment of the value.
  /// </summary>
  public void SetEditBoxInFrame(string sFrameName, string sEditBoxName, string sValue)
  {
    WriteCaptureLogMessage("IE Driver method SetEditBoxInFrame() accessed",0);
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    HTMLInputElement inputElement = (HTMLInputElement)doc.all.item(sEditBoxName,0);
    WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "' in frame '" + sFrameName + "'", 0);
    inputElement.focus();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method SetEditBoxInFrame() complete",0);
  }

/// <summary>
/// Frame version of ClickAndSetEditBox: the click runs the page's handlers before the value is set.
/// </summary>
public void ClickAndSetEditBoxInFrame(string sFrameName, string sEditBoxName, string sValue)
  {
    WriteCaptureLogMessage("IE Driver method ClickAndSetEditBoxInFrame() accessed", 0);
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    HTMLInputElement inputElement = (HTMLInputElement)doc.all.item(sEditBoxName, 0);
    WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "' in frame '" + sFrameName + "'", 0);
    inputElement.click();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method ClickAndSetEditBoxInFrame() complete", 0);
  }

/// <summary>
/// Focus-then-set inside the document reached through the frame list.
/// </summary>
public void SetEditBoxInFrameList(ArrayList alFrameList, string sEditBoxName, string sValue)
  {
    WriteCaptureLogMessage("IE Driver method SetEditBoxInFrameList() accessed",0);
    IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
    HTMLInputElement inputElement = (HTMLInputElement)doc.all.item(sEditBoxName,0);
    WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "' in frame list", 0);
    inputElement.focus();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method SetEditBoxInFrameList() complete",0);
  }

/// <summary>
/// Click-then-set inside the document reached through the frame list.
/// </summary>
public void ClickAndSetEditBoxInFrameList(ArrayList alFrameList, string sEditBoxName, string sValue)
  {
    WriteCaptureLogMessage("IE Driver method ClickAndSetEditBoxInFrameList() accessed", 0);
    IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
    HTMLInputElement inputElement = (HTMLInputElement)doc.all.item(sEditBoxName, 0);
    WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "' in frame list", 0);
    inputElement.click();
    WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
    inputElement.value = sValue;
    WriteCaptureLogMessage("IE Driver method ClickAndSetEditBoxInFrameList() complete", 0);
  }

 /// <summary>
 /// Same forward walk as SetDropBoxValueAlternate inside a frame list, but without the null-text
 /// default case: options with null text are passed over.
 /// </summary>
 public bool SetDropBoxValueInFrameList(ArrayList alFrameList, string sDropBoxName, string sSelectValue, bool bWait)
{
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueInFrameList() accessed", 0);
    IHTMLDocument2 htmlDocument = GetDocument2FromFrameList(alFrameList);
    IHTMLElementCollection htmlAllElements = htmlDocument.all;
    IEnumerator htmlEnumerator = htmlAllElements.GetEnumerator();

    while (htmlEnumerator.MoveNext())
    {
        IHTMLElement htmlElement = htmlEnumerator.Current as IHTMLElement;
        // "SELECTED" is again searched without a leading space, past position 0.
        if ((htmlElement.tagName.ToUpper().Equals("OPTION"))
            && (htmlElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0)
            && (htmlElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
        {
            while (htmlEnumerator.MoveNext())
            {
                IHTMLElement nextElement = htmlEnumerator.Current as IHTMLElement;
                if ((nextElement.tagName.ToUpper().Equals("OPTION")) && (nextElement.innerText != null) && (nextElement.outerText != null))
                {
                    // Case-insensitive substring test on either text, as in the Alternate methods.
                    if ((nextElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) || (nextElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
                    {
                        WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
                        WriteCaptureLogMessage("IE Driver method SelectDropBoxValueInFrameList() complete", 0);
                        htmlElement.innerText = nextElement.innerText;
                        htmlElement.outerText = nextElement.outerText;
                        return true;
                    }
                    else
                    {
                        // Empty text after trimming ends the search with false.
                        if ((nextElement.innerText.Trim().Length == 0) && (nextElement.outerText.Trim().Length == 0))
                        {
                            WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
                            WriteCaptureLogMessage("IE Driver method SetDropBoxValueInFrameList() complete", 0);
                            return false;
                        }
                        else
                        {
                            nextElement.innerText = "";
                            nextElement.outerText = "";
                        }
                    }
                }
            }
        }
    }
    WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
    WriteCaptureLogMessage("IE Driver method SetDropBoxValueInFrameList() complete", 0);
    return false;
}

    /// <summary>
    /// Looks up a form by name or id inside one frame and submits it. Always returns true.
    /// </summary>
    public bool SubmitFormInFrame(string sFrameName, string sFormName, bool bWait)
    {
        WriteCaptureLogMessage("IE Driver method SubmitFormInFrame() accessed", 0);
        IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
        IHTMLFormElement htmlFormElement = (IHTMLFormElement)doc.all.item(sFormName, 0);
        string sUrl = GetLocationUrl();
        WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
        WriteCaptureLogMessage("Submitting form '" + sFormName + "' in frame '" + sFrameName + "'", 0);
        htmlFormElement.submit();
        if (bWait)
        {
            WaitForPageForFormElementSubmit(sUrl, htmlFormElement);
            System.Threading.Thread.Sleep(2000);
        }
        WriteCaptureLogMessage("IE Driver method SubmitFormInFrame() complete", 0);
        return true;
    }

    /// <summary>
    /// Submits every form in the frame whose outerHTML contains sFormContents past position 0,
    /// ignoring case. Returns whether any form was submitted.
    /// </summary>
    public bool SubmitFormInFrameByContents(string sFrameName, string sFormContents, bool bWait)
    {
        WriteCaptureLogMessage("IE Driver method SubmitFormInFrameByContents() accessed", 0);
        bool bResult = false;
        IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
        IHTMLElementCollection htmlAllElements = doc.all;
        foreach (IHTMLElement htmlElement in htmlAllElements)
        {
            if (htmlElement.tagName.ToUpper().Equals("FORM"))
            {
                string sElementHTML = htmlElement.outerHTML;
                // > 0 is enough here, because the outerHTML of a form always starts with '<'.
                if (sElementHTML.ToUpper().IndexOf(sFormContents.ToUpper()) > 0)
                {
                    IHTMLFormElement htmlFormElement = (IHTMLFormElement)htmlElement;
                    string sUrl = GetLocationUrl();
                    WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
                    WriteCaptureLogMessage("Submitting form containing '" + sFormContents + "' in frame '" + sFrameName + "'", 0);
                    // Each matching form gets its own submit and, with bWait, its own recovery and
                    // 2 second pause.
                    htmlFormElement.submit();
                    if (bWait)
                    {
                        WaitForPageForFormElementSubmit(sUrl, htmlFormElement);
                        System.Threading.Thread.Sleep(2000);
                    }
                    bResult = true;
                }
            }
        } 
        WriteCaptureLogMessage("IE Driver method SubmitFormInFrameByContents() complete", 0);
        return bResult;
    }

    /// <summary>
    /// SubmitFormByName inside the document reached through the frame list.
    /// </summary>
    public bool SubmitFormInFrameList(ArrayList alFrameList, string sFormName, bool bWait) {
      WriteCaptureLogMessage("IE Driver method SubmitFormInFrameList() accessed",0);
      IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
      IHTMLFormElement htmlFormElement = (IHTMLFormElement)doc.all.item(sFormName, 0);
      string sUrl = GetLocationUrl();
      WriteCaptureLogMessage("Original URL is " + sUrl + "", 0);
      WriteCaptureLogMessage("Submitting form '" + sFormName + "'", 0);
      htmlFormElement.submit();
      if (bWait)
      {
	WaitForPageForFormElementSubmit(sUrl, htmlFormElement);
	System.Threading.Thread.Sleep(2000);
      } 
      WriteCaptureLogMessage("IE Driver method SubmitFormInFrameList() complete",0);
      return true;
    }

/// <summary>
/// Unlike CheckPageForMessage it scans every element without stopping, then logs the result once.
/// </summary>
public bool CheckFrameForMessage(string sFrameName, string sMessage)
  {
    WriteCaptureLogMessage("IE Driver method CheckFrameForMessage() accessed", 0);
    bool bMessageFound = false;
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection anchorElements = doc.all;
    IHTMLElement anchorElement;
    WriteCaptureLogMessage("Searching for message string '" + sMessage + "' in frame '" + sFrameName + "'", 0);
    foreach (IHTMLElement anchorLocation in anchorElements)
	  { 
      	anchorElement = anchorLocation;
      	// Case-insensitive substring test on innerText; elements with null text are skipped.
      	if ((anchorElement.innerText != null) && (anchorElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0))
	    {
            bMessageFound = true;
        }      
	}
    if (bMessageFound)
    {
        WriteCaptureLogMessage("Message string '" + sMessage + "' was found in frame '" + sFrameName + "'", 0);
    } else {
        WriteCaptureLogMessage("Message string '" + sMessage + "' was not found in frame '" + sFrameName + "'", 0);
    }
    WriteCaptureLogMessage("IE Driver method CheckFrameForMessage() complete",0);
    return bMessageFound;
  }

/// <summary>
/// Same full scan as CheckFrameForMessage, in the document reached through the frame list.
/// </summary>
public bool CheckFrameListForMessage(ArrayList alFrameList, string sMessage)
  {
    WriteCaptureLogMessage("IE Driver method CheckFrameListForMessage() accessed", 0);
    bool bMessageFound = false;
    IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
    IHTMLElementCollection htmlAllElements = doc.all;    
    WriteCaptureLogMessage("Searching for message string '" + sMessage + "' in frame list", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  { 
      	if ((htmlElement.innerText != null) && (htmlElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0))
	    {
          bMessageFound = true;
        }      
	}
    if (bMessageFound)
    {
        WriteCaptureLogMessage("Message string '" + sMessage + "' was found in frame list", 0);
    } else {
        WriteCaptureLogMessage("Message string '" + sMessage + "' was not found in frame list", 0);
    }
    WriteCaptureLogMessage("IE Driver method CheckFrameListForMessage() complete",0);
    return bMessageFound;
  }

/// <summary>
/// Finds the first B element whose text contains sBoldText, ignoring case, and returns the
/// innerText of the next TD in collection order. Returns an empty string when either one is
/// missing.
/// </summary>
public string GetTableDataAfterBoldTextInFrame(string sFrameName, string sBoldText)
  {
    WriteCaptureLogMessage("IE Driver method GetTableDataAfterBoldTextInFrame() accessed", 0);
    bool bFoundBoldText = false;
    string sResult = "";
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection htmlAllElements = doc.all;
    IHTMLElement htmlElement;
    string sElementText;
    WriteCaptureLogMessage("Searching for bold text '" + sBoldText + "' in frame '" + sFrameName + "'", 0);
    foreach (IHTMLElement htmlAllElement in htmlAllElements)
    { 
     htmlElement = htmlAllElement;
      if (htmlElement.tagName.ToUpper().Equals("B"))
      {
        sElementText = htmlElement.innerText;
        if ((sElementText != null) && (sElementText.ToUpper().IndexOf(sBoldText.ToUpper()) >= 0))
        {
          WriteCaptureLogMessage("Found bold text '" + sElementText + "' in frame '" + sFrameName + "'", 0);
          // The latch stays set, so the next TD reached after any matching bold text is returned.
          bFoundBoldText = true;
        }
      }
      if (htmlElement.tagName.ToUpper().Equals("TD"))
      {
        if (bFoundBoldText)
        {
          sResult = htmlElement.innerText;
          WriteCaptureLogMessage("Found table data '" + sResult + "' in frame '" + sFrameName + "'", 0);
          break;
        }
      }
    }
    WriteCaptureLogMessage("IE Driver method GetTableDataAfterBoldTextInFrame() complete",0);
    return sResult;
  }

/// <summary>
/// The reverse of GetTableDataAfterBoldTextInFrame: it latches on a TD whose text contains
/// sTableDataMatch and returns the innerText of the next B element.
/// </summary>
public string GetBoldTextFromTableDataInFrameList(ArrayList alFrameList, string sTableDataMatch)
  {
    WriteCaptureLogMessage("IE Driver method GetBoldTextFromTableDataInFrameList() accessed", 0);
    bool bFoundTableData = false;
    string sResult = "";
    IHTMLDocument2 doc = GetDocument2FromFrameList(alFrameList);
    IHTMLElementCollection htmlAllElements = doc.all;
    WriteCaptureLogMessage("Searching for bold text '" + sResult + "' in frame list'", 0);
    foreach (IHTMLElement htmlElement in htmlAllElements)
    { 
     if (htmlElement.tagName.ToUpper().Equals("TD"))
      {
        string sTableData = htmlElement.innerText;
        // The cell text is compared ignoring case and may appear anywhere in the cell.
        if ((sTableData != null) && (sTableData.ToUpper().IndexOf(sTableDataMatch.ToUpper()) >= 0))
        {
          WriteCaptureLogMessage("Found table data match '" + sTableDataMatch + "' in frame list", 0);
          bFoundTableData = true;
        }
      }
      if (htmlElement.tagName.ToUpper().Equals("B"))
      {
        if (bFoundTableData)
        {
          sResult = htmlElement.innerText;
          WriteCaptureLogMessage("Found bold text '" + sResult + "' in frame list", 0);
          break;
        }
      }
	}
    WriteCaptureLogMessage("IE Driver method GetBoldTextFromTableDataInFrameList() complete",0);
    return sResult;
  }

/// <summary>
/// Writes the frame body's rendered text to the file, replacing it.
/// </summary>
public void CreateTextFileFromDocumentInFrame(string sFrameName, string sFilePathName)
  {
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocumentInFrame() accessed", 0);
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    StreamWriter Writer = new StreamWriter(sFilePathName);
    Writer.Write(doc.body.innerText);
    Writer.Close();
    WriteCaptureLogMessage("IE Driver method CreateTextFileFromDocumentInFrame() complete",0);
  }

  /// <summary>
  /// GetExactFileNames inside one frame: anchor content is added once for each file type found in
  /// its markup.
  /// </summary>
  public void GetExactFileNamesInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileTypes)
  {
      WriteCaptureLogMessage("IE Driver method GetExactFileNamesInFrame() accessed", 0);
      IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
      IHTMLElementCollection htmlAllElements = doc.all;
      string sOuterHTML;
      foreach (IHTMLElement htmlElement in htmlAllElements)
      {
          if ((htmlElement.tagName.ToUpper().Equals("A")))
          {
              sOuterHTML = htmlElement.outerHTML;
              foreach (string sFileType in alFileTypes)
              {
                  if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) > 0))
                  {
                      WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'", 0);
                      alFileNames.Add(htmlElement.innerHTML);
                  }
              }
          }
      }
      WriteCaptureLogMessage("IE Driver method GetExactFileNamesInFrame() complete", 0);
  }

  /// <summary>
  /// GetFileNamesByTableAndRange inside one frame, with the same anchor-then-cell pairing and flag
  /// reset.
  /// </summary>
  public void GetFileNamesByTableAndRangeInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
  {
      WriteCaptureLogMessage("IE Driver method GetFileNamesByTableAndRangeInFrame() accessed", 0);
      IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
      IHTMLElementCollection htmlAllElements = doc.all;
      string sOuterHTML = "";
      string sInnerHTML = "";
      string sInnerText = "";
      bool bFoundFileType = false;
      foreach (IHTMLElement htmlElement in htmlAllElements)
      {
          if (htmlElement.tagName.ToUpper().Equals("A"))
          {
              bFoundFileType = false;
              sOuterHTML = htmlElement.outerHTML;
              sInnerHTML = htmlElement.innerHTML;
              sInnerText = htmlElement.innerText;
              foreach (string sFileType in alFileTypes)
              {
                  if ((sFileType != null) && (sInnerHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
                  {
                      bFoundFileType = true;
                  }
              }
          }
          if (htmlElement.tagName.ToUpper().Equals("TD"))
          {
              if (bFoundFileType == true)
              {
                  sOuterHTML = htmlElement.outerHTML;
                  string sRangeElement = htmlElement.innerHTML;
                  foreach (string sRange in alRange)
                  {
                      if ((sRange != null) && (sRangeElement.ToUpper().IndexOf(sRange.ToUpper()) >= 0))
                      {
                          WriteCaptureLogMessage("Found file name '" + sInnerText + "'", 0);
                          alFileNames.Add(sInnerText);
                          sInnerHTML = "";
                          sInnerText = "";
                          sRangeElement = "";
                      }
                  }
              }
          }
      }
      WriteCaptureLogMessage("IE Driver method GetFileNamesByTableAndRangeInFrameInFrame() complete", 0);
  }

/// <summary>
/// Pairs each anchor with the id of the most recent TD seen before it whose markup contained a file
/// type. sFileId starts empty, so an anchor found before any such cell is paired with an empty id.
/// </summary>
public void GetFileNamesAndIdsFromTableDataInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileIds, ArrayList alFileTypes)
  {
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndIdsFromTableDataInFrame() accessed", 0);
    IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
    IHTMLElementCollection htmlAllElements = doc.all;
    string sOuterHTML;
    string sFileId = "";
    foreach (IHTMLElement htmlElement in htmlAllElements)
	  {
        if ((htmlElement.tagName.ToUpper().Equals("TD")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
            {
              WriteCaptureLogMessage("Found file id '" + htmlElement.id + "'",0);
              // Overwritten by each later matching cell; only the latest id is kept.
              sFileId = htmlElement.id;
            }
          }
       }
		  // Anchors are tested in the same pass, so the pairing depends on the order in which
		  // cells and anchors appear in the collection.
		  if ((htmlElement.tagName.ToUpper().Equals("A")))
        {
          sOuterHTML = htmlElement.outerHTML;
          foreach (string sFileType in alFileTypes)
          {
            if ((sFileType != null) && (sOuterHTML.ToUpper().IndexOf(sFileType.ToUpper()) >= 0))
            {
              WriteCaptureLogMessage("Found file name '" + htmlElement.innerHTML + "'",0);
              alFileNames.Add(htmlElement.innerHTML);
              // Added together with the name, keeping both lists index-aligned.
              alFileIds.Add(sFileId);
            }
          }
       }
    }
    WriteCaptureLogMessage("IE Driver method GetFileNamesAndIdsFromTableDataInFrame() complete", 0);
  }

  /// <summary>
  /// Frame version of GetFileNamesAndLinksFromMultiTable with the same rules for span-id prefixes,
  /// flags and collisions, plus step-by-step log lines for each match.
  /// </summary>
  public void GetFileNamesAndLinksFromMultiTableInFrame(string sFrameName, ArrayList alFileDates, ArrayList alFileTypes, Hashtable htFileList)
  {
      WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame() accessed", 0);
      IHTMLDocument2 htmlDocument = GetDocument2FromFrame(sFrameName);
      // Logs the frame document's title, confirming which document is being read.
      WriteCaptureLogMessage("htmlDocument2.title is " + htmlDocument.title + "", 0);
      IHTMLElementCollection htmlAllElements = htmlDocument.all;
      bool bFoundDate = false;
      bool bFoundFileType = false;
      bool bFoundFileName = false;
      bool bFoundLink = false;
      string sFileName = "";
      string sFileLink = "";
      string sFileID = "";
      foreach (IHTMLElement htmlElement in htmlAllElements)
      {
          //check table        
          if (htmlElement.tagName.ToUpper().Equals("TABLE"))
          {
              IHTMLElementCollection htmlTableChildren = (IHTMLElementCollection)htmlElement.children;
              foreach (IHTMLElement htmlTableElement in htmlTableChildren)
              {
                  //check table body
                  if (htmlTableElement.tagName.ToUpper().Equals("TBODY"))
                  {
                      IHTMLElementCollection htmlTableBodyChildren = (IHTMLElementCollection)htmlTableElement.children;
                      foreach (IHTMLElement htmlTableBodyElement in htmlTableBodyChildren)
                      {
                          //check table row
                          if (htmlTableBodyElement.tagName.ToUpper().Equals("TR"))
                          {
                              IHTMLElementCollection htmlTableRowChildren = (IHTMLElementCollection)htmlTableBodyElement.children;
                              foreach (IHTMLElement htmlTableRowElement in htmlTableRowChildren)
                              {
                                  //check table data
                                  if (htmlTableRowElement.tagName.ToUpper().Equals("TD"))
                                  {
                                      string sOuterTableRowHTML = htmlTableRowElement.outerHTML;
                                      string sOuterTableRowTEXT = htmlTableRowElement.outerText;
                                      string sInnerTableRowHTML = htmlTableRowElement.innerHTML;
                                      string sInnerTableRowTEXT = htmlTableRowElement.innerText;

                                      if ((sInnerTableRowHTML != null) && (sInnerTableRowTEXT != null))
                                      {
                                          //check for fileDate tags
                                          if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILEDATE")))
                                          {
                                              WriteCaptureLogMessage("Got to look for the date", 0);
                                              bFoundDate = false;
                                              foreach (string sFileDate in alFileDates)
                                              {
                                                  if ((sFileDate != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileDate.ToUpper())))
                                                  {
                                                      IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                      foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                      {
                                                          IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                          // Same prefix rule as the top-level version: the id
                                                          // up to its last underscore, which throws when there
                                                          // is no underscore.
                                                          sFileID = htmlDateIdElement.id.Substring(0, htmlDateIdElement.id.LastIndexOf('_'));
                                                          WriteCaptureLogMessage("*Found a matching date " + sFileDate + "*", 0);
                                                          WriteCaptureLogMessage("FileID is" + sFileID + "", 0);
                                                          bFoundDate = true;
                                                      }
                                                  }
                                              }//finished iterating over file dates
                                          }//found date TD tag element               
                                          //check for fileName tags
                                          if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILENAME")))
                                          {
                                              WriteCaptureLogMessage("Got to look for the Filename", 0);
                                              bFoundFileName = false;
                                              foreach (string sFileType in alFileTypes)
                                              {
                                                  if ((sFileType != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileType.ToUpper())))
                                                  {
                                                      IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                      foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                      {
                                                          IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                          if (htmlDateIdElement.id.Contains(sFileID))
                                                          {
                                                              bFoundFileName = true;
                                                              sFileName = sInnerTableRowTEXT;
                                                              WriteCaptureLogMessage("*Found filename " + sFileName + "*", 0);
                                                          }
                                                      }
                                                  }
                                              }//finsihed iterating over file names
                                          }//found filename element                                       

                                          //check for filetype td
                                          if ((sInnerTableRowHTML.ToUpper().StartsWith("<SPAN")) && (sInnerTableRowHTML.ToUpper().Contains("FILETYPE")))
                                          {
                                              WriteCaptureLogMessage("Got to look for the FileType", 0);
                                              bFoundFileType = false;
                                              foreach (string sFileType in alFileTypes)
                                              {
                                                  if ((sFileType != null) && (sInnerTableRowTEXT.ToUpper().Contains(sFileType.ToUpper())))
                                                  {
                                                      IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.all;
                                                      foreach (IHTMLSpanElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                      {
                                                          IHTMLElement htmlDateIdElement = (IHTMLElement)htmlTableRowElementChild;
                                                          if (htmlDateIdElement.id.Contains(sFileID))
                                                          {
                                                              bFoundFileType = true;
                                                              WriteCaptureLogMessage("*Found matching FileType " + sFileType + "*", 0);
                                                          }
                                                      }
                                                  }
                                              }//finsihed iterating over file types
                                          }//found filetype element

                                          //check for link td                                                                                 
                                          if ((sInnerTableRowHTML.ToUpper().StartsWith("<A")) && (sInnerTableRowTEXT.ToUpper().Contains("VIEW/DOWNLOAD")))
                                          {
                                              WriteCaptureLogMessage("Got to look for link", 0);
                                              if ((sInnerTableRowHTML.Contains(sFileID)) && (sFileID.Length > 0))
                                              {
                                                  IHTMLElementCollection htmlTableRowElementChildren = (IHTMLElementCollection)htmlTableRowElement.children;
                                                  foreach (IHTMLAnchorElement htmlTableRowElementChild in htmlTableRowElementChildren)
                                                  {
                                                      sFileLink = htmlTableRowElementChild.href;
                                                  }
                                                  bFoundLink = true;
                                                  WriteCaptureLogMessage("*Found the Link*", 0);
                                              }//finished checking to see if there is any link data

                                              // All four flags must be set when the link cell is
                                              // reached; otherwise the failure is logged and the
                                              // flags are still cleared.
                                              if (bFoundDate && bFoundFileName != false && bFoundFileType != false && bFoundLink != false)
                                              {
                                                  WriteCaptureLogMessage("*******all components were found, add the the file!!!****** " + sFileName + "", 0);
                                                  int i = 1;
                                                  // Same collision rule: i stays 1, so repeated names
                                                  // gain "1", then "11".
                                                  while (htFileList.ContainsKey(sFileName))
                                                  {
                                                      sFileName = sFileName.Trim() + i.ToString();
                                                  }
                                                  htFileList.Add(sFileName, sFileLink);
                                              }
                                              else
                                              {
                                                  WriteCaptureLogMessage("xxxxxxxxxxxdidnt find all the componentsxxxxxxxxxxxxxxxx", 0);
                                              }
                                              //finished puteting all the data into place 
                                              bFoundDate = false;
                                              bFoundFileName = false;
                                              bFoundFileType = false;
                                              bFoundLink = false;
                                          }//found the link element
                                      }//checked to see if table data is empty               
                                  }//found table data tag element
                              }//iterating over TR tag elements
                          }//found TR tag element
                      } //iterate over TBODY tag element
                  }//found tbody tag element                                
              }//iterating over table tag elements
          }// found table tag element
      }//iterating over all the elements on the web page
      WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame() complete", 0);
  }//method complete

  /// <summary>
  /// Reads one file per table row by column position. Columns 1 to 4 fill the subject, name,
  /// summary and date, and column 5 holds links recognised by their text: READ, DOWNLOAD and
  /// DELETE. A row is stored in htFileData under its name when the DELETE link is reached.
  /// </summary>
  public void GetFileNamesAndLinksFromMultiTableInFrameList(ArrayList alFrameList, Hashtable htFileData)
    {
        WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() accessed", 0);
        IHTMLDocument2 htmlDocument = GetDocument2FromFrameList(alFrameList);
        IHTMLElementCollection htmlAllElements = htmlDocument.all;
        foreach (IHTMLElement htmlElement in htmlAllElements)
        {
            //check table        
            if (htmlElement.tagName.ToUpper().Equals("TABLE"))
            {
                IHTMLElementCollection htmlTableChildren = (IHTMLElementCollection)htmlElement.children;
                foreach (IHTMLElement htmlTableElement in htmlTableChildren)
                {
                    //check table body
                    if (htmlTableElement.tagName.ToUpper().Equals("TBODY"))
                    {
                        IHTMLElementCollection htmlTableBodyChildren = (IHTMLElementCollection)htmlTableElement.children;
                        foreach (IHTMLElement htmlTableBodyElement in htmlTableBodyChildren)
                        {
                            //check table row
                            if (htmlTableBodyElement.tagName.ToUpper().Equals("TR"))
                            {
                                IHTMLElementCollection htmlTableRowChildren = (IHTMLElementCollection)htmlTableBodyElement.children;
                                // Counts every TD of the row, qualifying or not, so positions
                                // follow the layout of the row.
                                int iColumnNumber = 0;
                                // A new DownloadFileData is made for each row. It is stored in the
                                // table by reference, so fields set after it was added still show
                                // up in the stored object.
                                DownloadFileData downLoadData = new DownloadFileData();
                                foreach (IHTMLElement htmlTableRowElement in htmlTableRowChildren)
                                {
                                    //check table data
                                    if (htmlTableRowElement.tagName.ToUpper().Equals("TD"))
                                    {
                                        iColumnNumber += 1;
                                        string sOuterTableRowHTML = htmlTableRowElement.outerHTML;
                                        string sOuterTableRowTEXT = htmlTableRowElement.outerText;
                                        string sInnerTableRowHTML = htmlTableRowElement.innerHTML;
                                        string sInnerTableRowTEXT = htmlTableRowElement.innerText;
                                        // Only cells whose markup contains FORMTEXT fill fields;
                                        // other cells only advance the column count.
                                        if ((sInnerTableRowHTML != null) && (sInnerTableRowTEXT != null) && (sOuterTableRowHTML != null) && (sOuterTableRowTEXT != null) && (sOuterTableRowHTML.ToUpper().Contains("FORMTEXT")))
                                        {
                                            // Column numbers start at 1: the first TD is 1, and a
                                            // sixth or later column is ignored.
                                            switch (iColumnNumber)
                                            {
                                                case 1:
                                                    downLoadData.FileSubject = sInnerTableRowTEXT;
                                                    break;
                                                case 2:
                                                    downLoadData.FileName = sInnerTableRowTEXT;
                                                    break;
                                                case 3:
                                                    downLoadData.FileSummary = sInnerTableRowTEXT;
                                                    break;
                                                case 4:
                                                    downLoadData.FileDate = sInnerTableRowTEXT;
                                                    break;
                                                case 5:
                                                    // Links are read from the cell's grandchildren, one
                                                    // level below its direct children.
                                                    IHTMLElementCollection htmlTableRowSummaryChildren = (IHTMLElementCollection)htmlTableRowElement.children;
                                                    foreach (IHTMLElement htmlTableRowSummaryChild in htmlTableRowSummaryChildren)
                                                    {
                                                        IHTMLElementCollection htmlTableRowElementDivChildren = (IHTMLElementCollection)htmlTableRowSummaryChild.children;
                                                        foreach (IHTMLElement htmlTableRowElementDivChild in htmlTableRowElementDivChildren)
                                                        {
                                                            // Children without text are skipped before the text
                                                            // tests.
                                                            if (htmlTableRowElementDivChild.outerText != null)
                                                            {
                                                                // The as cast gives null for non-anchors, and
                                                                // reading href then throws when such a child's text
                                                                // contains READ, DOWNLOAD or DELETE.
                                                                IHTMLAnchorElement htmlTableRowElementDivAnchor = htmlTableRowElementDivChild as IHTMLAnchorElement;
                                                                if (htmlTableRowElementDivChild.outerText.ToUpper().Contains("READ"))
                                                                {
                                                                    downLoadData.FileViewLink = htmlTableRowElementDivAnchor.href;
                                                                }
                                                                // The three text tests are independent, so one child
                                                                // whose text contains two of the words fills both
                                                                // links.
                                                                if (htmlTableRowElementDivChild.outerText.ToUpper().Contains("DOWNLOAD"))
                                                                {
                                                                    downLoadData.FileDownloadLink = htmlTableRowElementDivAnchor.href;
                                                                }
                                                                // The row is recorded when the DELETE link is
                                                                // reached, so a row without one is never stored.
                                                                if (htmlTableRowElementDivChild.outerText.ToUpper().Contains("DELETE"))
                                                                {
                                                                    downLoadData.FileDeleteLink = htmlTableRowElementDivAnchor.href;
                                                                    if (downLoadData.FileName != null)
                                                                    {
                                                                        // Drops the first character of the name cell's text:
                                                                        // " report.pdf" becomes "report.pdf". An empty name
                                                                        // makes Remove throw.
                                                                        string sTempFileName = downLoadData.FileName.Remove(0, 1);
                                                                        int i = 1;
                                                                        // Same collision rule as the other table scans:
                                                                        // "report.pdf" becomes "report.pdf1", then
                                                                        // "report.pdf11".
                                                                        while (htFileData.ContainsKey(sTempFileName))
                                                                        {
                                                                            sTempFileName = sTempFileName.Trim() + i.ToString();
                                                                        }
                                                                        htFileData.Add(sTempFileName, downLoadData);
                                                                    }
                                                                }
                                                            }//checked for empty columns
                                                        }//iterating over children of div
                                                    }//iterating over children of td
                                                    break;
                                            }//end switch case
                                        }//checked for matching column number
                                    }//found table data tag element
                                }//iterating over TR tag elements
                            }//found TR tag element
                        } //iterate over TBODY tag element
                    }//found tbody tag element                                
                }//iterating over table tag elements
            }// found table tag element
        }//iterating over all the elements on the web page
        WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() complete", 0);
    }//method complete

  /// <summary>
  /// Runs script text in one frame's window through document.Script, with "javascript" as the
  /// language.
  /// </summary>
  public void ExecuteJavaScriptInFrame(string sFrameName, string ScriptToExecute, bool bWait) {
        IHTMLDocument2 doc = GetDocument2FromFrame(sFrameName);
        HTMLWindow2 win = doc.Script as HTMLWindow2;
        win.execScript(ScriptToExecute, "javascript");

        if (bWait)
        {
            WaitForPage();
        }
    }

    /// <summary>
    /// Sends the local file to sUri with WebClient.UploadFile, which uses POST by default. Network
    /// or server errors surface as WebException.
    /// </summary>
    public void UploadFile(string sUri, string sFilePath)
    {
        WebClient Client = new WebClient();
        Client.UploadFile(sUri, sFilePath);
    }

    /// <summary>
    /// Downloads sUri to sFilePath, replacing any existing file. Failures surface as WebException.
    /// </summary>
    public void DownloadFile(string sUri, string sFilePath)
    {
        WebClient Client = new WebClient();
        Client.DownloadFile(sUri, sFilePath);
    }

    /// <summary>
    /// Registers the credentials for Basic authentication on the given address only, so requests to
    /// other addresses do not receive them.
    /// </summary>
    public void DownloadFile(string sUri, string sFilePath, string sUsername, string sPassword)
    {
        WebClient Client = new WebClient();
        NetworkCredential myNetworkCredential = new NetworkCredential(sUsername, sPassword);
        CredentialCache myCredentialCache = new CredentialCache();
        // The CredentialCache entry is keyed by address prefix and authentication type, here
        // "Basic".
        myCredentialCache.Add(new System.Uri(sUri), "Basic", myNetworkCredential);
        Client.Credentials = myCredentialCache;
        Client.DownloadFile(sUri, sFilePath);
    }

    /// <summary>
    /// Streams the response to a new or overwritten file in 256-byte chunks. The finally block
    /// closes the file and the response even when an exception propagates.
    /// </summary>
    public void DownloadFileAlternate(string sUri, string sFilePath)
    {
        HttpWebRequest wReq;
        HttpWebResponse wResp = null;
        FileStream fs = null;

        try
        {
            wReq = (HttpWebRequest)WebRequest.Create(sUri);
            // 10000 ms is the limit on waiting for the response.
            wReq.Timeout = 10000;
            wReq.AllowWriteStreamBuffering = false;
            // The cast to HttpWebResponse assumes an http or https address; an error status makes
            // GetResponse throw WebException.
            wResp = (HttpWebResponse)wReq.GetResponse();
            Stream respStream = wResp.GetResponseStream();
            fs = new FileStream(sFilePath, FileMode.Create);
            byte[] bytes = new byte[256];
            // Read returns 0 at the end of the stream, which ends the copy loop; each write uses
            // the count just read, so a short final chunk is written in full.
            int nRead = respStream.Read(bytes, 0, bytes.Length);
            while (nRead > 0)
            {
                fs.Write(bytes, 0, nRead);
                nRead = respStream.Read(bytes, 0, bytes.Length);
            }
            // The response stream is closed inside the try; wResp.Close in the finally closes the
            // response as well.
            respStream.Close();
        }
        finally
        {
            if (fs != null)
            {
                fs.Close();
            }
            if (wResp != null)
            {
                wResp.Close();
            }
        }
    }

    /// <summary>
    /// Iterates all shell windows and returns true at the first whose LocationName contains sTitle,
    /// ignoring case. The completion line is logged only when no window matches.
    /// </summary>
    public bool LookForIeWindowByTitle(string sTitle)
    {
        WriteCaptureLogMessage("IE Driver method LookForIeWindowByTitle() accessed", 0);
        ShellWindows shellWindows = new ShellWindowsClass();
        string sWindowName;

        foreach (InternetExplorer ie in shellWindows)
        {
            WriteCaptureLogMessage("Found IE Window with Title '" + ie.LocationName + "'", 0);
            WriteCaptureLogMessage("Found IE Window for URL '" + ie.LocationURL + "'", 0);
            sWindowName = ie.LocationName;
            // Case-insensitive substring test on the location name, so a partial title is enough.
            if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
            {
                WriteCaptureLogMessage("Return IE Window Found", 0);
                return true;
            }
        }
        WriteCaptureLogMessage("Return IE Window Not Found", 0);
        WriteCaptureLogMessage("IE Driver method LookForIeWindowByTitle() complete", 0);
        return false;
    }

    /// <summary>
    /// Unlike the other lookups, it keeps looping and returns the last matching window, not the
    /// first. Exceptions during the scan are logged and give null.
    /// </summary>
    public InternetExplorer GetIeBrowserInterfaceByTitle(string sTitle)
    {
        try
        {
            WriteCaptureLogMessage("IE Driver method GetIeBrowserInterfaceByTitle() accessed", 0);
            InternetExplorer myIeInterface = null;
            ShellWindows shellWindows = new ShellWindowsClass();

            foreach (InternetExplorer ie in shellWindows)
            {
                string sWindowName = ie.LocationName;
                if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
                {
                    // Overwritten by each later match, which is what makes the last match win.
                    myIeInterface = ie;
                }
            }
            WriteCaptureLogMessage("IE Driver method GetIeBrowserInterfaceByTitle() complete", 0);
            return myIeInterface;
        }
        catch (Exception myException)
        {
            WriteCaptureLogMessage("GetIeBrowserInterfaceByTitle() " + myException.Message, 0);
        }
        return null;
    }

    /// <summary>
    /// Returns the first matching window wrapped in a new IeDriver that shares this driver's
    /// capture writer, or null when no window matches.
    /// </summary>
    public IeDriver GetIeDriverObjectByTitle(string sTitle)
    {
        WriteCaptureLogMessage("IE Driver method GetIeDriverObjectByTitle() accessed", 0);
        ShellWindows shellWindows = new ShellWindowsClass();

        foreach (InternetExplorer ie in shellWindows)
        {
            string sWindowName = ie.LocationName;
            if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
            {
                IeDriver myIeDriver = new IeDriver(ie, this.IedXmlCaptureWriter);
                WriteCaptureLogMessage("IE Driver method GetIeDriverObjectByTitle() complete", 0);
                return myIeDriver;
            }
        }
        WriteCaptureLogMessage("Failed to get IeDriver object", 0);
        WriteCaptureLogMessage("IE Driver method GetIeDriverObjectByTitle() complete", 0);
        return null;
    }

    /// <summary>
    /// Returns the first window whose document is HTML and contains sMessage. A temporary IeDriver
    /// sharing the writer performs the check. After a match the loop continues only to log the
    /// remaining windows.
    /// </summary>
    public InternetExplorer GetIeBrowserInterfaceByMessage(string sMessage)
    {
        WriteCaptureLogMessage("IE Driver method GetIeBrowserInterfaceByMessage() accessed", 0);
        InternetExplorer myIeInterface = null;
        ShellWindows shellWindows = new ShellWindowsClass();

        foreach (InternetExplorer ie in shellWindows)
        {
            WriteCaptureLogMessage("Found IE Window with Title '" + ie.LocationName + "'", 0);
            WriteCaptureLogMessage("Found IE Window for URL '" + ie.LocationURL + "'", 0);
            // The null check comes first, so once a window is chosen no further page scans run.
            // The is test skips windows that are not showing HTML documents.
            if ((myIeInterface == null) && (ie.Document is HTMLDocument) && new IeDriver(ie, this.IedXmlCaptureWriter).CheckPageForMessage(sMessage))
            {
                myIeInterface = ie;
            }
        }
        WriteCaptureLogMessage("IE Driver method GetIeBrowserInterfaceByMessage() complete", 0);
        return myIeInterface;
    }

    /// <summary>
    /// Reports whether GetIeBrowserInterfaceByTitle found a window, and so follows its last-match
    /// rule.
    /// </summary>
    public bool CheckForNewIeWindowByTitle(string sTitle)
    {
        WriteCaptureLogMessage("IE Driver method CheckForNewIeWindowByTitle() accessed", 0);
        bool bResult = false;
        InternetExplorer myIeInterface = GetIeBrowserInterfaceByTitle(sTitle);
        if (myIeInterface != null)
        {
            WriteCaptureLogMessage("Obtained interface to IE session '" + myIeInterface.LocationURL + "'", 0);
            bResult = true;
        }
        WriteCaptureLogMessage("IE Driver method CheckForNewIeWindowByTitle() complete", 0);
        return bResult;
    }

    /// <summary>
    /// Closes the last window whose name contains sTitle and reports whether one was found.
    /// </summary>
    public bool CheckForAndCloseNewIeWindow(string sTitle)
    {
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindow() accessed", 0);
        bool bResult = false;
        InternetExplorer myIeInterface = GetIeBrowserInterfaceByTitle(sTitle);
        if (myIeInterface != null)
        {
            WriteCaptureLogMessage("Obtained interface to IE session '" + myIeInterface.LocationURL + "'", 0);
            myIeInterface.Quit();
            bResult = true;
        }
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindow() complete", 0);
        return bResult;
    }

    /// <summary>
    /// Closes the first window whose page text contains sMessage.
    /// </summary>
    public bool CheckForAndCloseNewIeWindowByMessage(string sMessage)
    {
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindowByMessage() accessed", 0);
        bool bResult = false;
        InternetExplorer myIeInterface = GetIeBrowserInterfaceByMessage(sMessage);
        if (myIeInterface != null)
        {
            WriteCaptureLogMessage("Obtained interface to IE session '" + myIeInterface.LocationURL + "'", 0);
            myIeInterface.Quit();
            bResult = true;
        }
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindowByMessage() complete", 0);
        return bResult;
    }

    /// <summary>
    /// Uses the last window matching sTitle and closes it only when an element's text also contains
    /// sMessage, ignoring case.
    /// </summary>
    public bool CheckForAndCloseNewIeWindowByTitleAndMessage(string sTitle, string sMessage)
    {
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindowByTitleAndMessage() accessed", 0);
        bool bResult = false;
        InternetExplorer myIeInterface = GetIeBrowserInterfaceByTitle(sTitle);
        if (myIeInterface != null)
        {
            WriteCaptureLogMessage("Obtained interface to IE session '" + myIeInterface.LocationURL + "'", 0);
            // The explicit cast throws when that window is not showing an HTML document.
            HTMLDocument htmlDocument = (HTMLDocument)myIeInterface.Document;
            IHTMLElementCollection htmlAllElements = htmlDocument.all;
            foreach (IHTMLElement htmlElement in htmlAllElements)
            {
                if ((htmlElement.innerText != null) && (htmlElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0))
                {
                    WriteCaptureLogMessage("Found message '" + sMessage + "' in IE session window", 0);
                    myIeInterface.Quit();
                    bResult = true;
                    // Stops after closing the window, since its document is gone.
                    break;
                }
            }
        }
        WriteCaptureLogMessage("IE Driver method CheckForAndCloseNewIeWindowByTitleAndMessage() complete", 0);
        return bResult;
    }

    /// <summary>
    /// Writes the body text of the last window matching sTitle to the file, then closes that
    /// window. Returns whether a window was found.
    /// </summary>
    public bool CreateTextFileFromNewIeWindow(string sTitle, string sFilePathName)
    {
        WriteCaptureLogMessage("IE Driver method CreateTextFileFromNewIeWindow() accessed", 0);
        bool bResult = false;
        InternetExplorer myIeInterface = GetIeBrowserInterfaceByTitle(sTitle);
        if (myIeInterface != null)
        {
            WriteCaptureLogMessage("Obtained interface to IE session '" + myIeInterface.LocationURL + "'", 0);
            HTMLDocument htmlDocument = (HTMLDocument)myIeInterface.Document;
            StreamWriter Writer = new StreamWriter(sFilePathName);
            Writer.Write(htmlDocument.body.innerText);
            Writer.Close();
            myIeInterface.Quit();
            bResult = true;
        }
        WriteCaptureLogMessage("IE Driver method CreateTextFileFromNewIeWindow() complete", 0);
        return bResult;
    }

    /// <summary>
    /// Gets the document of an IE rendering window from a raw window handle. It registers the
    /// WM_HTML_GETOBJECT message, sends it with SMTO_ABORTIFHUNG and a 1000 ms timeout, and
    /// converts a nonzero result with ObjectFromLresult. A zero handle returns null without sending
    /// anything, and any failure is logged and also gives null.
    /// </summary>
    public IHTMLDocument2 GetIeDocumentFromHwnd(IntPtr hWnd)
    {
        try
        {
            uint iMsg = 0;
            UIntPtr res = UIntPtr.Zero;

            IHTMLDocument2 htmlDocument = null;


            // A zero handle skips the message and falls through to return null.
            if (hWnd != IntPtr.Zero)
            {
                // RegisterWindowMessage gives the same id for the same name in every process,
                // which is what lets the target window recognise the request.
                iMsg = NativeWin32.RegisterWindowMessage("WM_HTML_GETOBJECT");
                // SMTO_ABORTIFHUNG with 1000 ms keeps a hung window from blocking the caller
                // indefinitely; res stays zero when no answer arrives.
                NativeWin32.SendMessageTimeout(hWnd, iMsg, IntPtr.Zero, IntPtr.Zero, NativeWin32.SMTO_ABORTIFHUNG, 1000, out res);

                // only get IHTMLDocument from the result when it has a value
                if (res != UIntPtr.Zero)
                {
                    // The result is converted into an object for the IHTMLDocument2 interface id.
                    htmlDocument = (IHTMLDocument2)NativeWin32.ObjectFromLresult(res, typeof(IHTMLDocument2).GUID, IntPtr.Zero);
                }

                // A missing document is turned into an exception so that one catch block logs
                // every kind of failure.
                if (htmlDocument == null)
                {
                    throw new COMException("Unable to cast an object of type IHTMLDocument");
                }
            }

            return htmlDocument;
        }
        catch (Exception myException)
        {
            WriteCaptureLogMessage("GetIeDocumentFromHwnd() " + myException.Message, 0);
        }
        return null;
    }

    /// <summary>
    /// Returns the body's innerHTML, or null when no document could be obtained.
    /// </summary>
    public string GetInnerHtmlFromHwnd(IntPtr hWnd)
    {
        IHTMLDocument2 htmlDocument = GetIeDocumentFromHwnd(hWnd);
        return (htmlDocument == null) ? null : htmlDocument.body.innerHTML;
    }

    public void ClickActiveElementFromHwnd(IntPtr hWnd)
    {
        IHTMLDocument2 htmlDocument = GetIeDocumentFromHwnd(hWnd);
        if (htmlDocument != null)
        {
            // Clicks whatever element the window currently reports as active.
            htmlDocument.activeElement.click();
        }
    }

    /// <summary>
    /// Clicks every INPUT whose value or, failing that, whose outerHTML contains
    /// sInputElementValue, ignoring case. The continue keeps an input that matched on its value
    /// from being clicked a second time for its markup.
    /// </summary>
    public void ClickInputElementFromHwnd(IntPtr hWnd, string sInputElementValue)
    {
        IHTMLDocument2 htmlDocument = GetIeDocumentFromHwnd(hWnd);
        if (htmlDocument == null)
        {
            return;
        }
        IHTMLElementCollection htmlAllElements = htmlDocument.all;
        foreach (IHTMLElement htmlElement in htmlAllElements)
        {
            // The tag comparison is case-sensitive against upper-case INPUT, relying on how IE
            // reports tag names.
            if ((htmlElement != null) && (htmlElement.tagName.Equals("INPUT")))
            {
                // The as cast gives null if the element is not an input element, and reading value
                // then throws.
                HTMLInputElement htmlInputElement = htmlElement as HTMLInputElement;
                if (htmlInputElement.value.ToUpper().IndexOf(sInputElementValue.ToUpper()) >= 0)
                {
                    htmlElement.click();
                    continue;
                }
                string sOuterHtml = htmlElement.outerHTML;
                // The markup test catches inputs whose visible label is held in an attribute other
                // than value.
                if (sOuterHtml.ToUpper().IndexOf(sInputElementValue.ToUpper()) >= 0)
                {
                    htmlElement.click();
                }
            }
        }
    }
#endregion

    #region DownloadingFiles
    /// <summary>
    /// Wraps any failure to cast the document in a plain Exception with a fixed message; the
    /// callers below catch it.
    /// </summary>
    private HTMLDocument GetDocument()
    {
        try
        {
            return (HTMLDocument)ieMain.Document;
        }
        catch
        {
            // The original exception's message is not kept; only this fixed text reaches the
            // caller.
            throw new Exception("Cannot retrieve the document from the WebBrowser control");
        }
    }
    //Display the source code of the current document  
    public void ViewSource()
    {
        IOleCommandTarget cmdTarget;
        object o = new object();

        try
        {
            // The HTML document object also implements the command-target interface, so the cast
            // is a COM QueryInterface.
            cmdTarget = (IOleCommandTarget)GetDocument();
            // Sends the ViewSource command in cmdGuid's group with option 1. Errors are logged
            // rather than thrown.
            cmdTarget.Exec(ref cmdGuid, (uint)MiscCommandTarget.ViewSource, 1, ref o, ref o);
        }
        catch (Exception myException) {
            WriteCaptureLogMessage("ViewSource() " + myException.Message,0);
        }
    }
    //Display the Find dialog  
    public void Find()
    {
        IOleCommandTarget cmdTarget;
        object o = new object();

        try
        {
            // Same Exec path with the Find command id; a failure is logged.
            cmdTarget = (IOleCommandTarget)GetDocument();
            cmdTarget.Exec(ref cmdGuid, (uint)MiscCommandTarget.Find, 1, ref o, ref o);
        }
        catch (Exception myException) {
            WriteCaptureLogMessage("Find() " + myException.Message, 0);
        }
    }
    //Display the Internet properties dialog  
    public void InternetOptions()
    {
        IOleCommandTarget cmdTarget;
        object o = new object();

        try
        {
            // Same Exec path with the Options command id and option 0. Any exception is discarded
            // without logging.
            cmdTarget = (IOleCommandTarget)GetDocument();
            cmdTarget.Exec(ref cmdGuid, (uint)MiscCommandTarget.Options, 0, ref o,
            ref o);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Binder for BinaryFormatter that resolves a type only when it is string or a primitive type.
    /// Every other type name ends deserialization with SerializationException.
    /// </summary>
    private sealed class PrimitiveOnlyBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Passing false makes Type.GetType return null instead of throwing, so an unknown name
            // reaches the rejection below.
            Type type = Type.GetType(typeName + ", " + assemblyName, false);
            // IsPrimitive covers the built-in numeric types, bool and char, but not decimal,
            // DateTime or arrays.
            if ((type != null) && ((type == typeof(string)) || type.IsPrimitive))
            {
                return type;
            }
            throw new System.Runtime.Serialization.SerializationException("Type not allowed: " + typeName);
        }
    }

    /// <summary>
    /// Expects the form "&lt;length&gt;:&lt;base64&gt;", decodes the base64 part and deserializes
    /// only its first length bytes. For "12:" followed by base64 text, colonIndex is 2, the length
    /// is 12 and the stream covers bytes 0 to 11. A missing colon makes Substring throw, and a
    /// length larger than the number of decoded bytes makes MemoryStream throw ArgumentException.
    /// </summary>
    public static object DeserializeBase64(String sString)
    {
        //find the position of ':' separator in the string
        int colonIndex = sString.IndexOf(':');

        //cast the length value which is found in the beginning of the string to integer
        int length = Convert.ToInt32(sString.Substring(0, colonIndex));

        //convert all the other characters after ':' mark from base64
        byte[] bytes = Convert.FromBase64String(sString.Substring(colonIndex + 1));

        //create a memoryStream using bytes specifying the length
        MemoryStream ms = new MemoryStream(bytes, 0, length);

        //call binaryFormatter, deserialize using memoryStream as parameter
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        // The binder limits the accepted types to string and primitives; anything else ends
        // Deserialize with SerializationException.
        formatter.Binder = new PrimitiveOnlyBinder();

        //cast the output as an object and return
        object outputValue = formatter.Deserialize(ms);
        // The result is boxed as object, so callers cast it to the string or primitive type they
        // expect.
        return outputValue;
    }

    /// <summary>
    /// Saves the current page through ExecWB SAVEAS without showing a dialog. Errors are logged
    /// rather than thrown.
    /// </summary>
    public void SaveFileAs(String sFilePath)
    {
        object pvaIn = new object();

        //object to store return value
        object pvaOut = new object();

        // Errors from the replace or from ExecWB are caught below, so a failed save is visible
        // only in the log.
        try
        {
            //modify the path so that it would be replacing every occurence of '\' with "\\"
            pvaIn = sFilePath.Replace("\\", "\\\\");

            // OLECMDEXECOPT_DONTPROMPTUSER asks IE to save without a dialog. The path has every
            // backslash doubled first, so "C:\out\p.htm" is passed as "C:\\out\\p.htm".
            ieMain.ExecWB(SHDocVw.OLECMDID.OLECMDID_SAVEAS, SHDocVw.OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref pvaIn, ref pvaOut);
            
        }
        catch (Exception myException)
        {
            WriteCaptureLogMessage("SaveFileAs) " + myException.Message, 0);
        }
    }

    #endregion

    /// <summary>
    /// Record for one table row read by GetFileNamesAndLinksFromMultiTableInFrameList: three text
    /// columns, a date and three link addresses. Every field starts null and is set only when the
    /// row supplies it.
    /// </summary>
    public class DownloadFileData
    {
        private string sFileSubject;
        /// <summary>
        /// Text of the second qualifying column. The caller drops its first character to form the
        /// key under which the record is stored.
        /// </summary>
        private string sFileName;
        private string sFileSummary;
        private string sFileDate;
        private string sFileViewLink;
        private string sFileDownloadLink;
        /// <summary>
        /// Address of the row's DELETE link. Setting it is the point at which the caller stores the
        /// record.
        /// </summary>
        private string sFileDeleteLink;

        public string FileSubject
        {
            get
            {
                return sFileSubject;
            }
            set
            {
                sFileSubject = value;
            }
        }

        /// <summary>
        /// The caller checks this for null before building the key, so a row without a name column
        /// is not stored.
        /// </summary>
        public string FileName
        {
            get
            {
                return sFileName;
            }
            set
            {
                sFileName = value;
            }
        }

        public string FileSummary
        {
            get
            {
                return sFileSummary;
            }
            set
            {
                sFileSummary = value;
            }
        }

        public string FileDate
        {
            get
            {
                return sFileDate;
            }
            set
            {
                sFileDate = value;
            }
        }

        public string FileViewLink
        {
            get
            {
                return sFileViewLink;
            }
            set
            {
                sFileViewLink = value;
            }
        }

        public string FileDownloadLink
        {
            get
            {
                return sFileDownloadLink;
            }
            set
            {
                sFileDownloadLink = value;
            }
        }

        /// <summary>
        /// Assigned just before the record is added to the table; links found after that still
        /// update the stored object.
        /// </summary>
        public string FileDeleteLink
        {
            get
            {
                return sFileDeleteLink;
            }
            set
            {
                sFileDeleteLink = value;
            }
        }

    }
}
}
