/*
 * Automates web pages in a WebBrowser control and in other Internet Explorer windows through the
 * MSHTML DOM: navigating, waiting for loads, finding elements by name, id, tag or a substring of
 * their markup, clicking, filling fields, picking drop-box options, submitting forms and
 * collecting file names and links into caller-supplied collections. Most public methods read
 * webMain's current DOM document at call time and scan doc.all in document order, acting on the
 * first match or on every match. Log entries go to the XML capture writer, which does nothing
 * until one is supplied. The wait methods share bWaitTimerCanceled with a timer callback.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections;
using System.Reflection;
using System.Timers;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using SHDocVw;
using mshtml;
 

namespace ObveRo
{
    /// <summary>
    /// Holds one browser control and one optional capture writer. Because every DOM operation reads
    /// webMain.Document.DomDocument when it is called, each call acts on whatever document the
    /// control holds at that moment. NavigateToUrl returns without waiting, so a caller that needs
    /// the new page calls WaitForPage, WaitForPageLoad or CheckAndWaitForPageRefresh before
    /// searching it.
    /// </summary>
    public class WebDriver
    {
        
		// Constants
		private const string IED_LOG_MESSAGE = "IedMessage";
		/// <summary>
		/// Fixed location of the activity marker file. WriteActivityFile creates it only when no
		/// file exists there, so after the first write, later messages are dropped until the file
		/// is removed.
		/// </summary>
		private const string IED_ACTIVITY_FILE = "c:\\norrimex\\ecs\\ObveRoActivity.ccs";
		/// <summary>
		/// Name of the single element written into a new activity file.
		/// </summary>
		private const string IED_ACTIVITY_MESSAGE = "ActMessage";

		// Public Variables
		protected WebBrowser webMain;
		/// <summary>
		/// XML sink for log entries. When it is null, logging is skipped. It is also passed to each
		/// IeDriver created for another window, so those objects receive the same writer.
		/// </summary>
		public XmlTextWriter IedXmlCaptureWriter;

		// Private Variables
        private System.Guid cmdGuid = new System.Guid("ED016940-BD5B-11CF-BA4E-00C04FD70816");
		/// <summary>
		/// Written as true by OnCancelTimer on a timer thread and polled by the two timer-based
		/// wait loops. WaitForPageLoad clears it after every wait. WaitForPage clears it only on
		/// its cancel path.
		/// </summary>
		private bool bWaitTimerCanceled;

        /// <summary>
        /// Bit flags meant to be combined with bitwise OR. Each member is a distinct power of two
        /// from 0x1 to 0x2000, so for example navNoHistory | navNoReadFromCache is 0x6 and both
        /// bits can be tested independently.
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
            navNewWindowsManaged = 0x0100,
            navUntrustedForDownload = 0x0200,
            navTrustedForActiveX = 0x0400,
            navOpenInNewTab = 0x0800, 
            navOpenBackgroundTab = 0x1000,
            navKeepWordWheelText = 0x2000
        };

        /// <summary>
        /// Command numbers sent through Exec with cmdGuid: Find is sent by Find(), ViewSource by
        /// ViewSource() and Options by InternetOptions().
        /// </summary>
        private enum MiscCommandTarget
        {
            Find = 1,
            ViewSource = 2,
            Options = 3
        }

        /// <summary>
        /// Sequential layout keeps the two 32-bit fields in declaration order, so an array of these
        /// marshals element by element into the native command array that QueryStatus reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct OLECMD
        {
            public uint cmdID;
            public uint cmdf;
        }

        /// <summary>
        /// Sequential Unicode layout so the fields line up, in order, with the native text
        /// structure that QueryStatus can fill.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OLECMDTEXT
        {
            public uint cmdtextf;
            public uint cwActual;
            public uint cwBuf;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
            public char rgwz;
        }

        /// <summary>
        /// COM interop binding to the interface id in the attribute, derived only from IUnknown.
        /// The two methods must therefore stay in this order, because their order selects the
        /// native vtable slots that are called.
        /// </summary>
        [ComImport, Guid("b722bccb-4e68-101b-a2bc-00aa00404770"),
        InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        public interface IOleCommandTarget
        {
            /// <summary>
            /// prgCmds is marshalled as a native array whose element count is taken from parameter
            /// index 1, cCmds.
            /// </summary>
            void QueryStatus(
                ref Guid pguidCmdGroup,
                uint cCmds,
                [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] OLECMD[] prgCmds,
                ref OLECMDTEXT CmdText);

            /// <summary>
            /// Runs one command nCmdId from the group pguidCmdGroup. pvaIn and pvaOut are passed by
            /// reference as variants; the callers in this class pass the same object for both.
            /// </summary>
            void Exec(
                ref Guid pguidCmdGroup,
                uint nCmdId,
                uint nCmdExecOpt,
                ref object pvaIn,
                ref object pvaOut);
        }

        #region "Constructor"

        /// <summary>
        /// Creates a fresh control. The capture writer stays null, so nothing is logged until
        /// InitializeCaptureLog supplies one.
        /// </summary>
        public WebDriver()
		{
            webMain = new WebBrowser();
		}

        /// <summary>
        /// Wraps an existing control and writer without checking either argument. A null writer
        /// only disables logging, but any DOM method needs a control that holds a loaded document.
        /// </summary>
        public WebDriver(WebBrowser ieBrowser, XmlTextWriter XmlCaptureWriter)
        {
            webMain = ieBrowser;
            IedXmlCaptureWriter = XmlCaptureWriter;
        }

		~WebDriver()
		{
		}

		#endregion

        /// <summary>
        /// Replaces the capture writer for all later calls; passing null turns logging off.
        /// </summary>
        public void InitializeCaptureLog(XmlTextWriter XmlCaptureWriter)
        {
            IedXmlCaptureWriter = XmlCaptureWriter;
        }

        /// <summary>
        /// Emits one IED_LOG_MESSAGE element whose text is the bracketed local time in long format
        /// followed by the message. The time text follows the current culture's long-time pattern.
        /// </summary>
        public void WriteCaptureLogMessage(string szLogMessage, int iMode)
        {
            string szFormattedLogMessage = "";

            // Returns before building the timestamp when no writer is set, so logging costs
            // nothing in that case.
            if (IedXmlCaptureWriter == null) return;

            szFormattedLogMessage = "[" + System.DateTime.Now.ToLongTimeString() + "] ";

            // Locks on the writer object itself. OnWaitTimer and OnCancelTimer run on thread-pool
            // timer threads while the caller's thread may also be logging, and the lock stops
            // their elements from interleaving. Flush after each entry pushes it to the underlying
            // stream immediately.
            lock (IedXmlCaptureWriter)
            {
                IedXmlCaptureWriter.WriteElementString(IED_LOG_MESSAGE, szFormattedLogMessage + szLogMessage);
                IedXmlCaptureWriter.Flush();
            }
        }

		/// <summary>
		/// Writes an indented file holding one element with szMessage, but only when the file does
		/// not already exist; an existing file is left untouched and the message is discarded.
		/// Passing null as the encoding gives XmlTextWriter its default UTF-8.
		/// </summary>
		public void WriteActivityFile(string szMessage)
		{
			if (!File.Exists(IED_ACTIVITY_FILE))
			{
				XmlTextWriter ActivityXmlWriter = new XmlTextWriter(IED_ACTIVITY_FILE,null);
				ActivityXmlWriter.Formatting = Formatting.Indented;
				ActivityXmlWriter.WriteElementString(IED_ACTIVITY_MESSAGE,szMessage);
				ActivityXmlWriter.Close();
			}
		}

		public int GetIeHandle()
		{
			return 0;
		}

		public WebBrowser GetWebBrowser()
		{
			return (this.webMain);
		}

		public void Quit()
		{
		}

		public void Stop()
		{
			this.webMain.Stop();
		}

		public void Refresh()
		{
			this.webMain.Refresh();
		}

		public void GoBack()
		{
			this.webMain.GoBack();
		}

		public void GoForward()
		{
			this.webMain.GoForward();
		}

		/// <summary>
		/// Reads the URL from the control's current document. It fails while the control has no
		/// document yet, because Document is then null.
		/// </summary>
		public string GetLocationUrl()
		{
			return this.webMain.Document.Url.AbsoluteUri;
		}

		public string GetLocationName()
		{
			return this.webMain.Document.Title;
		}

		public void MakeVisible(bool Visible)
		{
			this.webMain.Visible = Visible;
		}

		/// <summary>
		/// Starts navigation and returns at once. returnValue is never changed, so the result is
		/// true whether or not the URL loads. Completion or failure is detected with the wait
		/// methods.
		/// </summary>
		public bool NavigateToUrl(string sUrl)
		{
			WriteCaptureLogMessage("Web Driver method NavigateToUrl() accessed", 0);

			bool returnValue = true;

			WriteCaptureLogMessage("Attempting to access URL '" + sUrl + "'", 0);

			webMain.Navigate(sUrl);

			WriteCaptureLogMessage("Web Driver method NavigateToUrl() complete", 0);
			return returnValue;
		}

		/// <summary>
		/// Calls open on the current page's DOM document rather than navigating the control,
		/// passing sUrlToOpen as the first argument and null for the three remaining arguments.
		/// </summary>
		public void OpenUrl(string sUrlToOpen)
		{
			object varArgIn = null;
			object varArgOut = null;
			object varArgShowFlag = null;

            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;

            doc.open(sUrlToOpen, varArgIn, varArgOut, varArgShowFlag);
		}

		/// <summary>
		/// Blocks the calling thread until the control reports Complete and is not busy, or until
		/// the one-minute cancel timer sets bWaitTimerCanceled. During the wait a five-second timer
		/// writes progress entries and tries the activity file. The loop polls continuously without
		/// sleeping. This method does not report which way the wait ended; WaitForPage does.
		/// </summary>
		public void WaitForPageLoad()
		{			
			WriteCaptureLogMessage("Web Driver method WaitForPageLoad() accessed", 0);

			// Start a repeating wait period
			System.Timers.Timer timer = new System.Timers.Timer();
			// AutoReset defaults to true, so OnWaitTimer fires every five seconds for as long as
			// the wait lasts. That is roughly twelve ticks before a one-minute cancel ends the
			// wait.
			timer.Elapsed += new ElapsedEventHandler(OnWaitTimer); 
			timer.Interval = 5000; // five seconds
			timer.Start();

			// Start a one-time cancel period
			System.Timers.Timer cancelTimer = new System.Timers.Timer();
			cancelTimer.Elapsed += new ElapsedEventHandler(OnCancelTimer); 
			cancelTimer.Interval = 60000; // one minute
			// With AutoReset false the cancel fires once, 60 000 ms after the wait starts.
			cancelTimer.AutoReset = false;
			cancelTimer.Start();

			// Leaves the loop when the page is Complete and idle, or as soon as the cancel flag is
			// observed, whichever comes first.
			while (((webMain.ReadyState != WebBrowserReadyState.Complete) || (webMain.IsBusy)) && !bWaitTimerCanceled)
			{
				// Just wait
			}

			// Stops both timers and clears the flag whichever way the loop ended, so the next wait
			// starts uncanceled.
			timer.Stop();
			cancelTimer.Stop();
			this.bWaitTimerCanceled = false;

			WriteCaptureLogMessage("Web Driver method WaitForPageLoad() complete", 0);
		}

		/// <summary>
		/// Same two-timer wait as WaitForPageLoad, but it reports the outcome: true when the page
		/// became Complete and idle, false when the one-minute cancel fired first.
		/// </summary>
		public bool WaitForPage()
		{			
			WriteCaptureLogMessage("Web Driver method WaitForPage() accessed", 0);

			// Start a repeating wait period
			System.Timers.Timer waitTimer = new System.Timers.Timer();
			waitTimer.Elapsed += new ElapsedEventHandler(OnWaitTimer); 
			waitTimer.Interval = 5000; // five seconds
			waitTimer.Start();

			// Start a one-time cancel period
			System.Timers.Timer cancelTimer = new System.Timers.Timer();
			cancelTimer.Elapsed += new ElapsedEventHandler(OnCancelTimer); 
			cancelTimer.Interval = 60000; // one minute
			cancelTimer.AutoReset = false;
			cancelTimer.Start();

			// The loop condition tests readiness only. Cancellation is checked inside the body so
			// that this path can stop both timers, clear the shared flag, log and return false
			// before the page is ready.
			while ((webMain.ReadyState != WebBrowserReadyState.Complete) || (webMain.IsBusy))
			{
				if (bWaitTimerCanceled)
				{
					waitTimer.Stop();
					cancelTimer.Stop();
					this.bWaitTimerCanceled = false;
					WriteCaptureLogMessage("Web Driver method WaitForPage() canceled", 0);
					return false;
				}
			}

			waitTimer.Stop();
			cancelTimer.Stop();

			WriteCaptureLogMessage("Web Driver method WaitForPage() complete", 0);
			return true;
		}

		/// <summary>
		/// Runs on a thread-pool thread every five seconds during a wait. It logs progress and
		/// calls WriteActivityFile, which writes only if no activity file exists yet.
		/// </summary>
		private void OnWaitTimer(Object oSender, ElapsedEventArgs argElapsedEvent)
		{
			WriteCaptureLogMessage("Waiting for page to load/refresh ...", 0);
			WriteActivityFile("Web page loading");
		}

		/// <summary>
		/// Fires once, 60 seconds into a wait. It logs and tries the activity file, then raises the
		/// flag that ends whichever polling loop is running.
		/// </summary>
		private void OnCancelTimer(Object oSender, ElapsedEventArgs argElapsedEvent)
		{
			WriteCaptureLogMessage("Could not load the web page", 0);
			WriteActivityFile("Web page not loading, aborting wait operation");
			this.bWaitTimerCanceled = true;
		}

		/// <summary>
		/// Polls readiness once per second without timers and returns true at the first check that
		/// finds the page Complete and idle. For example, with 3 it checks at about 0, 1 and 2
		/// seconds, sleeps until about 3 seconds, and then the final check after the loop decides.
		/// With 0 or a negative count the loop is skipped and only the final check runs.
		/// </summary>
		public bool CheckAndWaitForPageRefresh(int iWaitTimeInSeconds)
		{			
			WriteCaptureLogMessage("Web Driver method CheckAndWaitForPageRefresh() accessed", 0);
			for (int i = 0; i < iWaitTimeInSeconds; i++)
			{
                if ((webMain.ReadyState == WebBrowserReadyState.Complete) && (!webMain.IsBusy))
				{
					WriteCaptureLogMessage("Refreshed, IE is ready", 0);
					WriteCaptureLogMessage("Web Driver method CheckAndWaitForPageRefresh() complete", 0);
					return true;
				}
				else
				{
					System.Threading.Thread.Sleep(1000);
				}
			}
            // Final check after the last one-second sleep. A page that became ready during that
            // sleep still returns true here.
            if ((webMain.ReadyState != WebBrowserReadyState.Complete) || (webMain.IsBusy))
			{
				WriteCaptureLogMessage("Time out waiting for refresh (wait time: " + iWaitTimeInSeconds + " seconds)", 0);
				WriteCaptureLogMessage("Web Driver method CheckAndWaitForPageRefresh() complete", 0);
				return false;
			}	
			else
			{
				WriteCaptureLogMessage("Stationary, IE is ready", 0);
				WriteCaptureLogMessage("Web Driver method CheckAndWaitForPageRefresh() complete", 0);
				return true;
			}
		}

		/// <summary>
		/// Uses doc.all.item(name, 0), which returns the first element whose name or id equals
		/// sElementName, and casts it to an input element. A match of another element type makes
		/// the cast throw. When nothing matches, the cast yields null, which callers then
		/// dereference.
		/// </summary>
		private HTMLInputElement GetElement(string sElementName)
		{
			WriteCaptureLogMessage("Web Driver method GetElement() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			WriteCaptureLogMessage("Web Driver method GetElement() complete", 0);
			return (HTMLInputElement)doc.all.item(sElementName, 0);
		}

		/// <summary>
		/// Sets value on the first input whose name or id is sElementName. When no element matches,
		/// elem is null and the assignment throws a NullReferenceException.
		/// </summary>
		public void SetElement(string sElementName, string sValue)
		{
			WriteCaptureLogMessage("Web Driver method SetElement() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			HTMLInputElement elem = (HTMLInputElement)doc.all.item(sElementName, 0);
			elem.value = sValue;
			WriteCaptureLogMessage("Web Driver method SetElement() complete", 0);
		}

		/// <summary>
		/// Queries the id once, then up to ten more times at one-second intervals while the result
		/// is null. A missing id therefore costs about ten seconds and eleven lookups before null
		/// is returned. Each retry queries the same document object.
		/// </summary>
		public IHTMLElement GetElementById(string sElementId)
		{
			WriteCaptureLogMessage("Web Driver method GetElementById() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			IHTMLElement returnElem = doc.getElementById(sElementId);
			
			// wait the maximum of about 10 seconds for the id to be found
			for (int count = 0; (returnElem == null) && (count < 10); count++)
			{
				System.Threading.Thread.Sleep(1000);
				returnElem = doc.getElementById(sElementId);
			}

			WriteCaptureLogMessage("Web Driver method GetElementById() complete", 0);
			return returnElem;
		}

		/// <summary>
		/// Clicks the element returned by GetElementById, which may wait about ten seconds. If the
		/// id never appears, elem is null and click() throws.
		/// </summary>
		public void ClickElementById(string sElementId)
		{
			WriteCaptureLogMessage("Web Driver method ClickElementById() accessed", 0);
			IHTMLElement elem = GetElementById(sElementId);
			elem.click();
			WriteCaptureLogMessage("Web Driver method ClickElementById() complete", 0);
		}

		/// <summary>
		/// One pass over the elements with tag sTagName. Returns the first whose outerText equals
		/// sElementValue exactly, including case and surrounding whitespace, or null when none
		/// does.
		/// </summary>
		private IHTMLElement GetElementByValueOnce(string sTagName, string sElementValue)
		{
			WriteCaptureLogMessage("Web Driver method GetElementByValueOnce() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.getElementsByTagName(sTagName);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.outerText == sElementValue)
				{
					WriteCaptureLogMessage("Web Driver method GetElementByValueOnce() complete", 0);
                    return ieElement;
				}
			}
			WriteCaptureLogMessage("Web Driver method GetElementByValueOnce() complete", 0);
			return null;
		}

		/// <summary>
		/// Searches once, then up to ten more times at one-second intervals while nothing is found.
		/// A missing element costs about ten seconds and eleven scans before null comes back.
		/// </summary>
		protected IHTMLElement GetElementByValue(string sTagName, string sElementValue)
		{			
			WriteCaptureLogMessage("Web Driver method GetElementByValue() accessed", 0);
			// wait the maximum of about 10 seconds for the element to be found
			int count = 0;
			IHTMLElement returnElem = GetElementByValueOnce(sTagName, sElementValue);
			while ((returnElem == null) && (count < 10))
			{
				System.Threading.Thread.Sleep(1000);
				returnElem = GetElementByValueOnce(sTagName, sElementValue);
				count++;
			}
			WriteCaptureLogMessage("Web Driver method GetElementByValue() complete", 0);
			return returnElem;
		}

		/// <summary>
		/// Same single pass as GetElementByValueOnce, but the foreach casts every element of
		/// sTagName to HTMLInputElement. sTagName therefore has to name a tag whose elements all
		/// support that cast, such as INPUT.
		/// </summary>
		private HTMLInputElement GetInputElementByValueOnce(string sTagName, string sElementValue)
		{			
			WriteCaptureLogMessage("Web Driver method GetInputElementByValueOnce() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.getElementsByTagName(sTagName);
			foreach (HTMLInputElement ieElement in elements)
			{
				if (ieElement.outerText == sElementValue)
				{
					WriteCaptureLogMessage("Web Driver method GetInputElementByValueOnce() complete", 0);
					return ieElement;
				}
			}
			WriteCaptureLogMessage("Web Driver method GetInputElementByValueOnce() complete", 0);
			return null;
		}

		/// <summary>
		/// Same retry scheme as GetElementByValue: one search plus at most ten retries spaced a
		/// second apart.
		/// </summary>
		protected HTMLInputElement GetInputElementByValue(string sTagName, string sElementValue)
		{			
			WriteCaptureLogMessage("Web Driver method GetInputElementByValue() accessed", 0);
			// wait the maximum of about 10 seconds for the element to be found
			int count = 0;
			HTMLInputElement returnElem = GetInputElementByValueOnce(sTagName, sElementValue);
			while ((returnElem == null) && (count < 10))
			{
				System.Threading.Thread.Sleep(1000);
				returnElem = GetInputElementByValueOnce(sTagName, sElementValue);
				count++;
			}
			WriteCaptureLogMessage("Web Driver method GetInputElementByValue() complete", 0);
			return returnElem;
		}
		/// <summary>
		/// Asks doc.all.item for the match at position iElementIndex among the elements whose name
		/// or id is sElementName, passing the index as a string. The button-walking loops stop when
		/// this returns null.
		/// </summary>
		protected HTMLInputElement GetElementByIndex(string sElementName, int iElementIndex)
		{
			WriteCaptureLogMessage("Web Driver method GetElementByIndex() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			WriteCaptureLogMessage("Web Driver method GetElementByIndex() complete", 0);
			return (HTMLInputElement)doc.all.item(sElementName, iElementIndex.ToString());
		}

		/// <summary>
		/// Clicks the first sTagName element whose outerText equals sElementValue, waiting up to
		/// about ten seconds for it. If the element never appears, elem is null and the click
		/// throws.
		/// </summary>
		public void ClickElementByValue(string sTagName, string sElementValue)
		{		
			WriteCaptureLogMessage("Web Driver method ClickElementByValue() accessed", 0);
			IHTMLElement elem = GetElementByValue(sTagName, sElementValue);
			elem.click();
			WriteCaptureLogMessage("Web Driver method ClickElementByValue() complete", 0);
		}

		/// <summary>
		/// Returns the innerText of the element with the given id, after GetElementById's wait of
		/// up to about ten seconds. A missing id makes the innerText read throw.
		/// </summary>
		public string GetElementTextById(string sElementId)
		{		
			WriteCaptureLogMessage("Web Driver method ClickElementByValue() accessed", 0);
			IHTMLElement elem= GetElementById(sElementId);
			string outstring = elem.innerText;
			WriteCaptureLogMessage("Web Driver method ClickElementByValue() complete", 0);
			return outstring;
		}

		/// <summary>
		/// Finds the button by name or id through GetElement, makes it the active element, calls
		/// clearAttributes on it, then clicks it. The result is true whenever no exception escapes,
		/// so it does not reflect what the click did on the page.
		/// </summary>
		public bool ClickButton(string sButtonName)
		{
			WriteCaptureLogMessage("Web Driver method ClickButton() accessed", 0);
			HTMLInputElement btn = GetElement(sButtonName);
			WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
			btn.setActive();
			WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
			btn.clearAttributes();
			WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
			btn.click();
			WriteCaptureLogMessage("Web Driver method ClickButton() complete", 0);
			return true;
		}

		/// <summary>
		/// sButtonName is passed to GetInputElementByValue as a tag name, not an element name. The
		/// button clicked is therefore the first element with that tag whose outerText equals
		/// sButtonValue, found after up to about ten seconds of retries. It is then activated,
		/// cleared and clicked the same way ClickButton does.
		/// </summary>
		public bool ClickButtonWithValue(string sButtonName, string sButtonValue)
		{
			WriteCaptureLogMessage("Web Driver method ButtonClick() accessed", 0);
			HTMLInputElement btn = GetInputElementByValue(sButtonName, sButtonValue);

			WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
			btn.setActive();
			WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
			btn.clearAttributes();
			WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
			btn.click();

			WriteCaptureLogMessage("Web Driver method ClickButtonWithValue() complete", 0);
			return true;
		}

		/// <summary>
		/// Scans every INPUT and BUTTON element and clicks only the first whose markup contains
		/// sButtonValue; the result tells whether a click happened. The tag comparison is
		/// case-sensitive against the upper-case tag names the DOM reports for HTML elements.
		/// </summary>
		public bool ClickUnknownButtonWithValue(string sButtonValue)
		{
			WriteCaptureLogMessage("Web Driver method ClickUnknownButtonWithValue() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
			bool elementFound = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.Equals("INPUT") || ieElement.tagName.Equals("BUTTON"))
				{
					string showString = ieElement.outerHTML;
					// IndexOf > 0 requires the text past index 0; outerHTML begins with '<', so an
					// ordinary value is never at 0. For example, 'Go' in '<INPUT value="Go">' is
					// found at index 14. The test is case-sensitive.
					if (showString.IndexOf(sButtonValue) > 0)
					{
						WriteCaptureLogMessage("Found button '" + showString + "', clicking it", 0);
						ieElement.click();
						elementFound = true;
						break;
					}
				}
			}

			WriteCaptureLogMessage("Web Driver method ClickUnknownButtonWithValue() complete", 0);
			return elementFound;
		}

		/// <summary>
		/// Walks the elements whose name or id is sButtonName by index 0, 1, 2 and so on, stopping
		/// when GetElementByIndex returns null or a button has been clicked. The clicked button has
		/// a value exactly equal to sButtonValue and contains sButtonText anywhere in its
		/// outerHTML, ignoring case. Returns false when the walk ends without a click.
		/// </summary>
		public bool ClickButtonWithValueAndText(string sButtonName, string sButtonValue, string sButtonText)
		{
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueAndText() accessed", 0);
			int count = 0;
			bool bButtonClicked = false;
			HTMLInputElement btn = GetElementByIndex(sButtonName, count); 

			while ((btn != null) && (!bButtonClicked))
			{
				if (btn.value.Equals(sButtonValue) && (btn.outerHTML.ToUpper().IndexOf(sButtonText.ToUpper()) >= 0))
				{
					WriteCaptureLogMessage("Setting active button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.setActive();
					WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.clearAttributes();
					WriteCaptureLogMessage("Clicking on button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.click();
					bButtonClicked = true;
				}
				count++;
				btn = GetElementByIndex(sButtonName, count); 
			}
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueAndText() complete", 0);
			return bButtonClicked;
		}

		/// <summary>
		/// Clicks the first A element whose outerHTML contains sLinkName, ignoring case, so the
		/// match can fall in the href, another attribute or the link text. For example, 'report'
		/// matches '&lt;A href="/Reports/x"&gt;'. It pauses three seconds before the click and
		/// returns true; it returns false when no link matches.
		/// </summary>
		public bool ClickLink(string sLinkName)
		{
			WriteCaptureLogMessage("Web Driver method ClickLink() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						WriteCaptureLogMessage("Web Driver method ClickLink() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickLink() complete", 0);
			return false;
		}

		/// <summary>
		/// Unlike ClickLink, this tests innerHTML and requires the match at index 0, so the link's
		/// content must begin with sLinkName, ignoring case. For example, 'Next' matches 'Next
		/// page' but not ' Next' with a leading space, nor '&lt;B&gt;Next&lt;/B&gt;', where the
		/// match sits at index 3.
		/// </summary>
		public bool ClickExactLink(string sLinkName)
		{
			WriteCaptureLogMessage("Web Driver method ClickExactLink() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.innerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) == 0)
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						WriteCaptureLogMessage("Web Driver method ClickExactLink() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickExactLink() complete", 0);
			return false;
		}

		/// <summary>
		/// Clicks the first link whose outerHTML contains both sLinkName and sFilter, ignoring
		/// case. The two tests are independent, so the strings may overlap or appear in either
		/// order.
		/// </summary>
		public bool ClickLinkWithFilter(string sLinkName, string sFilter)
		{
			WriteCaptureLogMessage("Web Driver method ClickLinkWithFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filter '" + sFilter + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if ((showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) >= 0))
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						WriteCaptureLogMessage("Web Driver method ClickLinkWithFilter() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickLinkWithFilter() complete", 0);
			return false;
		}

		/// <summary>
		/// Clicks the first link whose outerHTML contains sLinkName but not sFilter, both compared
		/// ignoring case, after the usual three-second pause.
		/// </summary>
		public bool ClickLinkWithoutFilter(string sLinkName, string sFilter)
		{
			WriteCaptureLogMessage("Web Driver method ClickLinkWithoutFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' while ignoring links with filter '" + sFilter + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if ((showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) < 0))
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						WriteCaptureLogMessage("Web Driver method ClickLinkWithoutFilter() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickLinkWithoutFilter() complete", 0);
			return false;
		}

		/// <summary>
		/// For each link containing sLinkName, checks every filter and logs each one that is
		/// missing; the link is clicked only when all filters are present. The check does not stop
		/// at the first missing filter, so every missing one is logged. With an empty filter list
		/// allFilters stays true and the first name match is clicked.
		/// </summary>
		public bool ClickLinkWithAllFilters(string sLinkName, ArrayList alFilters)
		{
			WriteCaptureLogMessage("Web Driver method ClickLinkWithAllFilters() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filters", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						bool allFilters = true;
						foreach (string filterString in alFilters)
						{
							if (showString.ToUpper().IndexOf(filterString.ToUpper()) < 0)
							{
								WriteCaptureLogMessage("Filter '" + filterString + "' not found for link '" + sLinkName + "'", 0);
								allFilters = false;
							}
						}
						if (allFilters)
						{
							WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
							System.Threading.Thread.Sleep(3000);
							ieElement.click();
							WriteCaptureLogMessage("Web Driver method ClickLinkWithAllFilters() complete", 0);
							return true;
						}
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickLinkWithAllFilters() complete", 0);
			return false;
		}

		/// <summary>
		/// Clicks the first link that contains sLinkName and at least one filter. Every filter
		/// present in that link is logged before the click. With an empty filter list anyFilter
		/// stays false, so nothing is clicked and the result is false.
		/// </summary>
		public bool ClickLinkWithAnyFilters(string sLinkName, ArrayList alFilters)
		{
			WriteCaptureLogMessage("Web Driver method ClickLinkWithAnyFilters() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' that contain the filters", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						bool anyFilter = false;
						foreach (string filterString in alFilters)
						{
							if (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0)
							{
								WriteCaptureLogMessage("Filter '" + filterString + "' found for link '" + sLinkName + "'", 0);
								anyFilter = true;
							}
						}
						if (anyFilter)
						{
							WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "'", 0);
							System.Threading.Thread.Sleep(3000);
							ieElement.click();
							WriteCaptureLogMessage("Web Driver method ClickLinkWithAnyFilters() complete", 0);
							return true;
						}
					}
				}
			}
			WriteCaptureLogMessage("Link '" + sLinkName + "' not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickLinkWithAnyFilters() complete", 0);
			return false;
		}

		/// <summary>
		/// Two-stage scan of A elements in document order. Once a link whose innerHTML equals
		/// sTargetName exactly has been seen, targetFound stays true. The first link from then on,
		/// including that same link, whose outerHTML contains sButtonName past index 0 (ignoring
		/// case) is clicked. Links before the target are never clicked.
		/// </summary>
		public bool ClickIconButtonLink(string sTargetName, string sButtonName)
		{
			WriteCaptureLogMessage("Web Driver method ClickIconButtonLink() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
			bool targetFound = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string targetString = ieElement.innerHTML;
					if (targetString.Equals(sTargetName))
					{
						targetFound = true;
					}
					string showString = ieElement.outerHTML;
					if (targetFound && (showString.ToUpper().IndexOf(sButtonName.ToUpper()) > 0))
					{
						WriteCaptureLogMessage("Clicking button icon link name '" + showString + "'", 0);
						ieElement.click();
						WriteCaptureLogMessage("Web Driver method ClickIconButtonLink() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Icon Button Link not found", 0);
			WriteCaptureLogMessage("Web Driver method ClickIconButtonLink() complete", 0);
			return false;
		}

		/// <summary>
		/// Clicks every INPUT whose outerHTML contains sCheckBoxName past index 0,
		/// case-sensitively, not just the first one. Each match is clicked once per call, so every
		/// matching checkbox flips its checked state.
		/// </summary>
		public void ClickCheckbox(string sCheckBoxName)
		{
			WriteCaptureLogMessage("Web Driver method ClickCheckbox() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.Equals("INPUT"))
				{
					string showString = ieElement.outerHTML;
					if (showString.IndexOf(sCheckBoxName) > 0)
					{
						WriteCaptureLogMessage("Found check box '" + showString + "', clicking it", 0);
						ieElement.click();
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method ClickCheckbox() complete", 0);
			return;
		}

		/// <summary>
		/// Clicks every INPUT whose outerHTML contains both strings past index 0, case-sensitively,
		/// and returns true if at least one was clicked. Both tests are plain substring tests on
		/// the whole tag, so any attribute can satisfy either one.
		/// </summary>
		public bool ClickRadioButtonWithValue(string sRadioButtonName, string sRadioButtonValue)
		{
			WriteCaptureLogMessage("Web Driver method ClickRadioButtonWithValue() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
			bool returnStatus = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.Equals("INPUT"))
				{
					string showString = ieElement.outerHTML;
					if ((showString.IndexOf(sRadioButtonName) > 0) && (showString.IndexOf(sRadioButtonValue) > 0))
					{
						WriteCaptureLogMessage("Found radio button '" + showString + "', clicking it", 0);
						ieElement.click();
						returnStatus = true;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method ClickRadioButtonWithValue() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Clicks the first IMG whose outerHTML contains sImageId, ignoring case, so src, alt or id
		/// text can all match. It pauses three seconds before the click and returns whether a click
		/// happened.
		/// </summary>
		public bool ClickImage(string sImageId)
		{		
			WriteCaptureLogMessage("Web Driver method ClickImageInFrame() accessed", 0);
            bool bClicked = false;
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for image '" + sImageId + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("IMG"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sImageId.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Image found, clicking image '" + sImageId + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
                        bClicked = true;
                        break;
					}
				}
			}

            if (!bClicked)
            {
                WriteCaptureLogMessage("Image '" + sImageId + "'", 0);
            }

			WriteCaptureLogMessage("Web Driver method ClickImageInFrame() complete", 0);
			return bClicked;
		}

		/// <summary>
		/// Reads value from the input whose name or id is sEditBoxName. When no such input exists,
		/// edit is null and the first read, inside the log call, throws.
		/// </summary>
		public string GetEditBoxValue(string sEditBoxName)
		{
			WriteCaptureLogMessage("Web Driver method GetEditBoxValue() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            HTMLInputElement edit = this.GetElement(sEditBoxName);

			WriteCaptureLogMessage("Retrieved value '" + edit.value + "' from edit box '" + sEditBoxName + "'", 0);

			WriteCaptureLogMessage("Web Driver method GetEditBoxValue() complete", 0);
			return edit.value;
		}

		/// <summary>
		/// Focuses the input before assigning the value, so focus handlers on the field run first.
		/// The assignment itself comes from script and does not raise the DOM change event.
		/// </summary>
		public void SetEditBoxValue(string sEditBoxName, string sValue)
		{
			WriteCaptureLogMessage("Web Driver method EditboxSet() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            HTMLInputElement edit = this.GetElement(sEditBoxName);

			WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "'", 0);
			edit.focus();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;

			WriteCaptureLogMessage("Web Driver method EditboxSet() complete", 0);
		}

		public void ClickEditBox(string sEditBoxName)
		{
			WriteCaptureLogMessage("Web Driver method ClickEditBox() accessed", 0);
			HTMLInputElement edit = this.GetElement(sEditBoxName);
			WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "'", 0);
			edit.click();
			WriteCaptureLogMessage("Web Driver method ClickEditBox() complete", 0);
		}

		/// <summary>
		/// Clicks rather than focuses before setting the value, so any click handler on the field
		/// runs before the new text is assigned.
		/// </summary>
		public void ClickAndSetEditBox(string sEditBoxName, string sValue)
		{
			WriteCaptureLogMessage("Web Driver method EditboxClickAndSet() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            HTMLInputElement edit = this.GetElement(sEditBoxName);

			WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "'", 0);
			edit.click();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;

			WriteCaptureLogMessage("Web Driver method EditboxClickAndSet() complete", 0);
		}

		/// <summary>
		/// Tries to leave sSelectValue as the selected option of the box whose parent markup
		/// contains sDropBoxName. If that box's selected option already contains the value
		/// (trimmed, ignoring case), it returns true. Otherwise it replaces that option with empty
		/// text, which removes it from the live page, and the next pass rescans from the top. It
		/// returns false when the selected option has empty text or a pass finds no selected option
		/// in the box.
		/// </summary>
		public bool SetDropBoxValue(string sDropBoxName, string sSelectValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxValue() accessed", 0); 
			bool bContinue = true;
			bool bFound = false;

			while (bContinue)
			{
                HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
                IHTMLElementCollection elements = doc.all;
                bFound = false;
                foreach (IHTMLElement ieElement in elements)
				{
                    // An option qualifies when its tag is OPTION, its markup carries ' SELECTED'
                    // after a space, and its parent's markup contains the box name past index 0.
                    // For example, 'state' is found at index 13 of '<SELECT name=state>'. The
                    // parent's markup also contains all of its options, so option text can match
                    // the name as well.
                    if (ieElement.tagName.ToUpper().Equals("OPTION") &&
					    (ieElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0) &&
						(ieElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
					{
						// we found option that's in the box in question
						// find an option that we can choose
						bFound = true;
						if ((ieElement.innerText != null) && (ieElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
						{
							// Found the option
							WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
							WriteCaptureLogMessage("Web Driver method SelectDropBoxValue() complete", 0);
							return true;
						}
						else if ((ieElement.innerText == null) || (ieElement.innerText.Trim().Length == 0))
						{
							// this is the end - blanked all items and still couldn't find an option
							bFound = false;
							break;
						}
						else
						{
							// blank out element and search from top
							ieElement.outerText = "";
						}
					}
				}
                // bFound is false when this pass saw no selected option of the box, or when it
                // stopped at an empty option; either way the search ends with false. When bFound
                // is true, an option was blanked and the while loop makes another full pass over
                // the shortened list.
                if (!bFound)
				{
					WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
					WriteCaptureLogMessage("Web Driver method SetDropBoxValue() complete", 0);
					return false;
				}
			}
			WriteCaptureLogMessage("Web Driver method SetDropBoxValue() complete", 0);
			return false;
		}

		/// <summary>
		/// Same blank-and-rescan search as SetDropBoxValue, except that the selected option must
		/// start with sSelectValue (trimmed, ignoring case) instead of merely containing it.
		/// Returns that option's innerHTML, or an empty string when the search fails.
		/// </summary>
		public string SetDropBoxReturnValue(string sDropBoxName, string sSelectValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxValue() accessed", 0);
			bool bContinue = true;
			bool bFound = false;

			while (bContinue)
			{
                HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
                IHTMLElementCollection elements = doc.all;
				bFound = false;
                foreach (IHTMLElement ieElement in elements)
				{
                    if (ieElement.tagName.ToUpper().Equals("OPTION") &&
					    (ieElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0) &&
					    (ieElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
					{
						// we found option that's in the box in question
						// find an option that we can choose
						bFound = true;
						if ((ieElement.innerText != null) && (ieElement.innerText.Trim().ToUpper().StartsWith( sSelectValue.Trim().ToUpper() )))
						{
							// Found the option
							WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxValue() complete", 0);
							return ieElement.innerHTML;
						}
						else if ((ieElement.innerText == null) || (ieElement.innerText.Trim().Length == 0))
						{
							// this is the end - blanked all items and still couldn't find an option
							bFound = false;
							break;
						}
						else
						{
							// blank out element and search from top
							ieElement.outerText = "";
						}
					}
				}
                if (!bFound)
				{
					WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
					WriteCaptureLogMessage("Web Driver method SetDropBoxValue() complete", 0);
					return "";
				}
			}
			WriteCaptureLogMessage("Web Driver method SetDropBoxValue() complete", 0);
			return "";
		}


		/// <summary>
		/// Blank-and-rescan search in which the selected option's trimmed text must start with
		/// sSelectedValue and also contain sFilter past index 0, so the filter cannot be the
		/// leading text. For example, with option 'NY - New York', value 'NY' and filter 'York',
		/// 'YORK' is found at index 9 and the option is chosen. Returns the option's innerHTML, or
		/// an empty string.
		/// </summary>
		public string SetDropBoxWithFilter(string sDropBoxName, string sSelectedValue, string sFilter)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilter() accessed", 0);
			bool bContinue = true;
			bool bFound = false;

			while (bContinue)
			{
                HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
                IHTMLElementCollection elements = doc.all;
                bFound = false;
                foreach (IHTMLElement ieElement in elements)
				{
                    if (ieElement.tagName.ToUpper().Equals("OPTION") &&
					    (ieElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0) &&
					    (ieElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
					{
						// we found option that's in the box in question
						// find an option that we can choose
						bFound = true;
						WriteCaptureLogMessage("Found drop box '" + sDropBoxName + "'", 0);
						if ((ieElement.innerText != null) && (ieElement.innerText.Trim().ToUpper().StartsWith(sSelectedValue.Trim().ToUpper())) &&
							(ieElement.innerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) > 0))
						{
							// Found the option
							WriteCaptureLogMessage("Found option '" + sSelectedValue + "' with filter '" + sFilter + "'", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilter() complete", 0);
							return ieElement.innerHTML;
						}
						else if ((ieElement.innerText == null) || (ieElement.innerText.Trim().Length == 0))
						{
							// this is the end - blanked all items and still couldn't find an option
							bFound = false;
							break; // break out of the foreach loop and end the while loop
						}
						else
						{
							// blank out element and search from top
							ieElement.outerText = "";
						}
					}
				}
				// A pass that blanked options without finding a match only logs and loops again.
				// The loop ends, and an empty string is returned, only when a pass sees no
				// selected option of the box or reaches an empty option.
				if (bFound)
				{
					WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "', '" + sFilter + "'", 0);
				}
				else
				{
					WriteCaptureLogMessage("Could not find drop box '" + sDropBoxName + "'", 0);
					bContinue = false;
				}
			}
			WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilter() complete", 0);
			return "";
		}

		/// <summary>
		/// Same as SetDropBoxWithFilter but with two filters, both of which must occur past index 0
		/// of the option's trimmed text. Returns the matching option's innerHTML, or an empty
		/// string.
		/// </summary>
		public string SetDropBoxWithFilters(string sDropBoxName, string sSelectedValue, string sFilter1, string sFilter2)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilters() accessed", 0);
			bool bContinue = true;
			bool bFound = false;

			while (bContinue)
			{
                HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
                IHTMLElementCollection elements = doc.all;
                bFound = false;
                foreach (IHTMLElement ieElement in elements)
				{
                    if (ieElement.tagName.ToUpper().Equals("OPTION") &&
					    (ieElement.outerHTML.ToUpper().IndexOf(" SELECTED") > 0) &&
					    (ieElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
					{
						// we found option that's in the box in question
						// find an option that we can choose
						bFound = true;
						WriteCaptureLogMessage("Found drop box '" + sDropBoxName + "'", 0);
						if ((ieElement.innerText != null) && (ieElement.innerText.Trim().ToUpper().StartsWith(sSelectedValue.Trim().ToUpper())) &&
							(ieElement.innerText.Trim().ToUpper().IndexOf(sFilter1.Trim().ToUpper()) > 0) &&
							(ieElement.innerText.Trim().ToUpper().IndexOf(sFilter2.Trim().ToUpper()) > 0))
						{
							// Found the option
							WriteCaptureLogMessage("Found option '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilters() complete", 0);
							return ieElement.innerHTML;
						}
						else if ((ieElement.innerText == null) || (ieElement.innerText.Trim().Length == 0))
						{
							// this is the end - blanked all items and still couldn't find an option
							bFound = false;
							break; // break out of the foreach loop and end the while loop
						}
						else
						{
							// blank out element and search from top
							ieElement.outerText = "";
						}
					}
				}
				// Another pass runs only when this pass blanked at least one option without
				// returning.
				bContinue = bFound;
			}
			if (bFound)
			{
				WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
			}
			else
			{
				WriteCaptureLogMessage("Could not find options '" + sSelectedValue + "' with filters '" + sFilter1 + "' and '" + sFilter2 + "'", 0);
			}
			WriteCaptureLogMessage("Web Driver method SetDropBoxWithFilters() complete", 0);
			return "";
		}

		/// <summary>
		/// Single forward walk with one enumerator. It first advances to the selected OPTION of the
		/// box, then keeps advancing through later OPTION elements anywhere after it in document
		/// order. The first option whose inner or outer text contains sSelectValue has its text
		/// copied into the selected option, and true is returned. Options that do not match are
		/// blanked. An option whose texts are empty ends the search with false; one whose texts are
		/// null returns true and keeps the default.
		/// </summary>
		public bool SetDropBoxValueAlternate(string sDropBoxName, string sSelectValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternate() accessed", 0);
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            IHTMLElementCollection elements = doc.all;
            IEnumerator elementEnumerator = elements.GetEnumerator();
            while (elementEnumerator.MoveNext())
			{
                IHTMLElement ieFirstElement = elementEnumerator.Current as IHTMLElement;
                if (ieFirstElement.tagName.ToUpper().Equals("OPTION") &&
				    (ieFirstElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0) &&
				    (ieFirstElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
				{
                    while (elementEnumerator.MoveNext())
					{
                        IHTMLElement ieSecondElement = elementEnumerator.Current as IHTMLElement;
                        // Only options whose inner and outer text are both non-null are tested
                        // here. Non-OPTION elements reached by the enumerator are passed over.
                        if (ieSecondElement.tagName.ToUpper().Equals("OPTION")  &&
						    (ieSecondElement.innerText != null) && (ieSecondElement.outerText != null))
						{
							if ((ieSecondElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) ||
								(ieSecondElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
							{
								// Found the option
								WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
								WriteCaptureLogMessage("Web Driver method SelectDropBoxValueAlternate() complete", 0);
								ieFirstElement.innerText = ieSecondElement.innerText;
								ieFirstElement.outerText = ieSecondElement.outerText;
								return true;
							}
							else if ((ieSecondElement.innerText.Trim().Length == 0) && (ieSecondElement.outerText.Trim().Length == 0))
							{
								// this is the end - blanked all items and still couldn't find an option
								WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
								WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternate() complete", 0);
								return false;
							}
							else
							{
								// blank out element and keep searching
								ieSecondElement.innerText = "";
								// Clearing innerText and then setting outerText to empty removes
								// the non-matching option from the live page before the enumerator
								// moves on.
								ieSecondElement.outerText = "";
							}
						}
						else if ((ieSecondElement.tagName.ToUpper().Equals("OPTION")) &&
							(ieSecondElement.innerText == null) && (ieSecondElement.outerText == null))
						{
							// This is the case where the drop box has no options. When we get here there is no option that can be
							// chosen but this is still a return of TRUE since it is the only choice
							WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternate() complete", 0);
							return true;
						}
					}
				}
			}
			// Reached when the box has no selected option, or when the enumerator runs out of
			// elements before any return.
			WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternate() complete", 0);
			return false;
		}

		/// <summary>
		/// Same walk as SetDropBoxValueAlternate, but it returns the matching option's outerText
		/// instead of true. It returns an empty string on every failure path, and also when a later
		/// option has null texts.
		/// </summary>
		public string SetDropBoxValueReturnValueAlternate(string sDropBoxName, string sSelectValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() accessed", 0);
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            IHTMLElementCollection elements = doc.all;
            IEnumerator elementEnumerator = elements.GetEnumerator();
            while (elementEnumerator.MoveNext())
			{
                IHTMLElement ieFirstElement = elementEnumerator.Current as IHTMLElement;
                if (ieFirstElement.tagName.ToUpper().Equals("OPTION") &&
				    (ieFirstElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0) &&
				    (ieFirstElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
				{
                    while (elementEnumerator.MoveNext())
					{
                        IHTMLElement ieSecondElement = elementEnumerator.Current as IHTMLElement;
                        if (ieSecondElement.tagName.ToUpper().Equals("OPTION") &&
						    (ieSecondElement.innerText != null) && (ieSecondElement.outerText != null))
						{
							if ((ieSecondElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) ||
								(ieSecondElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
							{
								// Found the option
								WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
								WriteCaptureLogMessage("Web Driver method SelectDropBoxReturnValueAlternate() complete", 0);
								ieFirstElement.innerText = ieSecondElement.innerText;
								ieFirstElement.outerText = ieSecondElement.outerText;
								return (ieSecondElement.outerText);
							}
							else if ((ieSecondElement.innerText.Trim().Length == 0) && (ieSecondElement.outerText.Trim().Length == 0))
							{
								// this is the end - blanked all items and still couldn't find an option
								WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
								WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
								return "";
							}
							else
							{
								// blank out element and keep searching
								ieSecondElement.innerText = "";
								ieSecondElement.outerText = "";
							}
						}
						else if ((ieSecondElement.tagName.ToUpper().Equals("OPTION")) &&
							(ieSecondElement.innerText == null) && (ieSecondElement.outerText == null))
						{
							// This is the case where the drop box has no options. When we get here there is no option that can be
							// chosen, so the default is used
							WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
							return "";
						}
					}
				}
			}
			WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
			WriteCaptureLogMessage("Web Driver method SetDropBoxReturnValueAlternate() complete", 0);
			return "";
		}

		/// <summary>
		/// Like SetDropBoxValueAlternate, but an option is chosen only when its text contains both
		/// sSelectValue and sFilter. Each string is tested against either the inner or the outer
		/// text independently, so the value can match innerText while the filter matches outerText.
		/// </summary>
		public bool SetDropBoxValueAlternateWithFilter(string sDropBoxName, string sSelectValue, string sFilter)
		{			
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternateWithFilter() accessed", 0);
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            IHTMLElementCollection elements = doc.all;
            IEnumerator elementEnumerator = elements.GetEnumerator();
            while (elementEnumerator.MoveNext())
			{
                IHTMLElement ieFirstElement = elementEnumerator.Current as IHTMLElement;
                if (ieFirstElement.tagName.ToUpper().Equals("OPTION") &&
				    (ieFirstElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0) &&
				    (ieFirstElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
				{
                    while (elementEnumerator.MoveNext())
					{
                        IHTMLElement ieSecondElement = elementEnumerator.Current as IHTMLElement;
                        if (ieSecondElement.tagName.ToUpper().Equals("OPTION") &&
						    (ieSecondElement.innerText != null) && (ieSecondElement.outerText != null))
						{
							if ((ieSecondElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) ||
								(ieSecondElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
							{
								if ((ieSecondElement.innerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) >= 0) ||
								    (ieSecondElement.outerText.Trim().ToUpper().IndexOf(sFilter.Trim().ToUpper()) >= 0))
								{
									// Found the option
									WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
									WriteCaptureLogMessage("Web Driver method SelectDropBoxValueAlternateWithFilter() complete", 0);
									ieFirstElement.innerText = ieSecondElement.innerText;
									ieFirstElement.outerText = ieSecondElement.outerText;
									return true;
								}
							}
							// Runs for every option with text that was not returned above,
							// including options that matched the value but not the filter. Those
							// options are blanked as well.
							if ((ieSecondElement.innerText.Trim().Length == 0) && (ieSecondElement.outerText.Trim().Length == 0))
							{
								// this is the end - blanked all items and still couldn't find an option
								WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
								WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
								return false;
							}
							else
							{
								// blank out element and keep searching
								ieSecondElement.innerText = "";
								ieSecondElement.outerText = "";
							}
						}
						else if ((ieSecondElement.tagName.ToUpper().Equals("OPTION")) &&
							(ieSecondElement.innerText == null) && (ieSecondElement.outerText == null))
						{
							// This is the case where the drop box has no options. When we get here there is no option that can be
							// chosen but this is still a return of TRUE since it is the only choice
							WriteCaptureLogMessage("There are no options to choose from for drop box '" + sDropBoxName + "', using default", 0);
							WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
							return true;
						}
					}
				}
			}
			WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "'", 0);
			WriteCaptureLogMessage("Web Driver method SetDropBoxValueAlternateWithFilter() complete", 0);
			return false;
		}

		/// <summary>
		/// Takes the element whose name or id is sDropBoxName as a select element, creates a new
		/// event object through the IHTMLDocument4 of that element's document, and fires sEventName
		/// on the document with it. The name uses the 'on' form fireEvent expects, for example
		/// 'onchange'. Nothing is logged.
		/// </summary>
		public void FireEventForDropBox(string sDropBoxName, string sEventName)
		{
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            HTMLSelectElement dropBox = doc.all.item( sDropBoxName, 0 ) as  HTMLSelectElement;
            IHTMLDocument4 ihtmlDoc4 = dropBox.document as IHTMLDocument4;
			object eventObject = null;
			object eventInterface;
			eventInterface = ihtmlDoc4.CreateEventObject(ref eventObject);

			ihtmlDoc4.FireEvent(sEventName, ref eventInterface);
		}

		/// <summary>
		/// Casts the first element whose name or id is sFormName to a form. A match that is not a
		/// form throws instead of returning false, so false means only that no element has that
		/// name.
		/// </summary>
		public bool FindFormByName(string sFormName)
		{		
			WriteCaptureLogMessage("Web Driver method FindFormByName() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			IHTMLFormElement form = (IHTMLFormElement)doc.all.item(sFormName, 0);
			if (form !=  null)
			{
				WriteCaptureLogMessage("Form '" + sFormName + "' Found", 0);
				WriteCaptureLogMessage("Web Driver method FindFormByName() complete", 0);
				return true;
			}
			else
			{
				WriteCaptureLogMessage("Form '" + sFormName + "' Not Found", 0);
				WriteCaptureLogMessage("Web Driver method FindFormByName() complete", 0);
				return false;
			}
		}

		/// <summary>
		/// Submits the first form whose name or id is sFormName and returns true. A null lookup or
		/// a non-form match lets an exception escape. Nothing here waits for the resulting page.
		/// </summary>
		public bool SubmitFormByName(string sFormName)
		{			
			WriteCaptureLogMessage("Web Driver method SubmitFormByName() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLFormElement form = (IHTMLFormElement)doc.all.item(sFormName, 0);
			WriteCaptureLogMessage("Submitting form '" + sFormName + "'", 0);
			form.submit();
			WriteCaptureLogMessage("Web Driver method SubmitFormByName() complete", 0);
			return true;
		}

		/// <summary>
		/// Submits every form whose innerHTML contains sLegend, ignoring case, not just the first.
		/// Returns true if at least one form was submitted. The type test against
		/// HTMLFormElementClass selects form elements from doc.all.
		/// </summary>
		public bool SubmitFormByLegend(string sLegend)
		{			
			WriteCaptureLogMessage("Web Driver method SubmitFormByLegend() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
            IHTMLFormElement ieForm = null;
			bool boolFormSubmitted = false;

			foreach (IHTMLElement ieElement in elements)
			{
                if (ieElement is HTMLFormElementClass && ieElement != null)
				{
					string showString = ieElement.innerHTML;
					if (showString.ToUpper().IndexOf(sLegend.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Submitting form element with the legend '" + sLegend + "'", 0);
						ieForm = (IHTMLFormElement) ieElement;
						ieForm.submit();
						boolFormSubmitted = true;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method SubmitFormByLegend() complete", 0);
			return boolFormSubmitted;
		}

		/// <summary>
		/// Finds the first P whose outerHTML contains sFilter past index 0, ignoring case, then
		/// returns the innerHTML of the first B element after it in document order. That bold
		/// element may lie outside the paragraph. An empty string means no such paragraph, or no
		/// bold element after it.
		/// </summary>
		public string GetBoldTextContentsInParagraph(string sFilter)
		{			
			WriteCaptureLogMessage("Web Driver method GetBoldTextContentsInParagraph() accessed", 0);
			bool bParagraphFound = false;
			string returnString = "";

            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for filter '" + sFilter + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("P") && !bParagraphFound)
				{
					string showString = ieElement.outerHTML;
					if ((showString != null) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
					{
						bParagraphFound = true;
					}
				}
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					if (bParagraphFound)
					{
						returnString = ieElement.innerHTML;
						break;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetBoldTextContentsInParagraph() complete", 0);
			return returnString;
		}

		/// <summary>
		/// Same two-step scan as the paragraph version, keyed on TD cells: the first B after the
		/// first cell containing sFilter supplies the innerHTML.
		/// </summary>
		public string GetBoldTextContentsInTableData(string sFilter)
		{			
			WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInTableData() accessed", 0);
			bool bTableDataFound = false;
			string returnString = "";

            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for filter '" + sFilter + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TD") && !bTableDataFound)
				{
					string showString = ieElement.outerHTML;
					if ((showString != null) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
					{
						bTableDataFound = true;
					}
				}
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					if (bTableDataFound)
					{
						returnString = ieElement.innerHTML;
						break;
					}
				}
			}
			WriteCaptureLogMessage("IE Driver method GetBoldTextContentsInTableData() complete", 0);
			return returnString;
		}

		/// <summary>
		/// Searches every element's innerText for sMessage, ignoring case, and stops at the first
		/// hit. A container's innerText includes all of its descendants' text, so an outer element
		/// such as BODY matches whenever the message appears anywhere in the page text.
		/// </summary>
		public bool CheckPageForMessage(string sMessage)
		{			
			WriteCaptureLogMessage("Web Driver method CheckPageForMessage() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for message string '" + sMessage + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.innerText != null)
				{
					if (ieElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Found message string '" + sMessage + "'", 0);
						WriteCaptureLogMessage("Web Driver method CheckPageForMessage() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Message string '" + sMessage + "' was not found", 0);
			WriteCaptureLogMessage("Web Driver method CheckPageForMessage() complete", 0);
			return false;
		}

		/// <summary>
		/// Performs the same search as CheckPageForMessage; only the wording of the log entries
		/// differs.
		/// </summary>
		public bool CheckPageForError(string sErrorMessage)
		{			
			WriteCaptureLogMessage("Web Driver method CheckPageForError() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for error string '" + sErrorMessage + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.innerText != null)
				{
					if (ieElement.innerText.ToUpper().IndexOf(sErrorMessage.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Found error string '" + sErrorMessage + "'", 0);
						WriteCaptureLogMessage("Web Driver method CheckPageForError() complete", 0);
						return true;
					}
				}
			}
			WriteCaptureLogMessage("Error string '" + sErrorMessage + "' was not found", 0);
			WriteCaptureLogMessage("Web Driver method CheckPageForError() complete", 0);
			return false;
		}

		/// <summary>
		/// Writes the body's rendered text to sFilePathName. An existing file is overwritten, using
		/// StreamWriter's default UTF-8 encoding.
		/// </summary>
		public void CreateTextFileFromDocument(string sFilePathName)
		{           
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocument() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			StreamWriter webStream = new StreamWriter(sFilePathName);
			webStream.Write(doc.body.innerText);
			webStream.Close();
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocument() complete", 0);
		}

		/// <summary>
		/// Drops everything up to and including the first case-sensitive occurrence of sTrim before
		/// writing. For example, text 'Header' followed by a newline and 'Data', with sTrim
		/// 'Header', is written as the newline and 'Data'. If sTrim is absent, the full text is
		/// written.
		/// </summary>
		public void CreateTextFileFromDocumentTrimed(string sFilePathName, string sTrim)
		{           
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocumentTrimed() accessed", 0);

            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			string getDocString = doc.body.innerText;
			int iTrimIndex = getDocString.IndexOf(sTrim);
			string outputString = (iTrimIndex < 0) ? getDocString : getDocString.Remove(0, iTrimIndex + sTrim.Length);

			StreamWriter webStream = new StreamWriter(sFilePathName);
			webStream.Write(outputString);
			webStream.Close();
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocumentTrimed() complete", 0);
		}

		/// <summary>
		/// Writes body.innerHTML, so markup outside BODY, such as the HEAD section, is not included
		/// in the file.
		/// </summary>
		public void CreateHtmlFileFromDocument(string sFilePathName)
		{           
			WriteCaptureLogMessage("Web Driver method CreateHtmlFileFromDocument() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
			StreamWriter webStream = new StreamWriter(sFilePathName);
			webStream.Write(doc.body.innerHTML);
			webStream.Close();
			WriteCaptureLogMessage("Web Driver method CreateHtmlFileFromDocument() complete", 0);
		}

		/// <summary>
		/// Once a B element whose text contains sBoldText (ignoring case) is seen, returns the
		/// innerText of the next TD in document order. A TD that encloses the bold label comes
		/// before it in doc.all, so the result is a following cell, not the cell that holds the
		/// label.
		/// </summary>
		public string GetTableDataAfterBoldText(string sBoldText)
		{			
			WriteCaptureLogMessage("Web Driver method GetTableDataAfterBoldText() accessed", 0);
			bool bBoldFound = false;
			string returnString = "";

            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			WriteCaptureLogMessage("Searching for bold text '" + sBoldText + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					string showString = ieElement.innerText;
					if ((showString != null) && (showString.ToUpper().IndexOf(sBoldText.ToUpper()) >= 0))
					{
						WriteCaptureLogMessage("Found bold text '" + showString + "'", 0);
						bBoldFound = true;
					}
				}
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					if (bBoldFound)
					{
						returnString = ieElement.innerText;
						WriteCaptureLogMessage("Found table data '" + returnString + "'", 0);
						break;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetTableDataAfterBoldText() complete", 0);
			return returnString;
		}

		/// <summary>
		/// Appends the outerHTML of each link whose markup contains a file-type string past index
		/// 0, ignoring case. Null type entries are skipped, and a link that matches two types is
		/// appended twice. The list is not cleared first, so results accumulate in the caller's
		/// list.
		/// </summary>
		public void GetFileNames(ArrayList alFileNames, ArrayList alFileTypes)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNames() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.outerHTML + "'", 0);
							alFileNames.Add(ieElement.outerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNames() complete", 0);
		}

		/// <summary>
		/// Same selection as GetFileNames, but appends innerHTML (the link's content) instead of
		/// the whole tag.
		/// </summary>
		public void GetExactFileNames(ArrayList alFileNames, ArrayList alFileTypes)
		{
			WriteCaptureLogMessage("Web Driver method GetExactFileNames() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetExactFileNames() complete", 0);
		}

		/// <summary>
		/// Appends to the two lists in step: for each match, innerHTML goes to alFileNames and
		/// outerHTML to alFileLinks. Index i of one list pairs with index i of the other, provided
		/// both lists start with equal lengths.
		/// </summary>
		public void GetFileNamesAndLinks(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							alFileLinks.Add(ieElement.outerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() complete", 0);
		}

		/// <summary>
		/// Keys entries by the link's innerText, with its outerHTML as the value. The indexer
		/// overwrites, so two links with the same text keep only the later one, and a link that
		/// matches several types ends up as a single entry.
		/// </summary>
		public void GetFileNamesAndLinks(ArrayList alFileTypes, Hashtable htFileList)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							string key = ieElement.innerText;
							string value = ieElement.outerHTML;
							htFileList[key] = value;
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() complete", 0);
		}

		/// <summary>
		/// Stores a link only if its outerHTML contains some file type and some date string, each
		/// past index 0 and ignoring case. Every matching type and date pair rewrites the same key,
		/// so each link yields one entry.
		/// </summary>
		public void GetFileNamesAndLinks(ArrayList alFileTypes, ArrayList alDateRange, Hashtable htFileList)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if (filterString != null)
						{
							foreach (string dateString in alDateRange)
							{
								if ((dateString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(dateString.ToUpper()) > 0))
								{
									WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
									string key = ieElement.innerText;
									string value = ieElement.outerHTML;
									htFileList[key] = value;
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinks() complete", 0);
		}

		/// <summary>
		/// Iterates doc.links rather than doc.all, keying by innerText with the anchor's href
		/// property as the value, instead of the raw outerHTML used by the other hashtable
		/// variants.
		/// </summary>
		public void GetFileNamesAndLinksHref(ArrayList alFileTypes, Hashtable htFileList)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksHref() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.links;

			foreach (HTMLAnchorElement anchorElement in elements)
			{
				string showString = anchorElement.outerHTML;
				string sInnerHtml = anchorElement.innerHTML;
				string sOuterText = anchorElement.outerText;
				string sInnerText = anchorElement.innerText;
				string sHref = anchorElement.href;
				foreach (string filterString in alFileTypes)
				{
					if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
					{
						WriteCaptureLogMessage("Found file name '" + sInnerHtml + "'", 0);
						string key = sInnerText;
						string value = sHref;
						htFileList[key] = value;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksHref() complete", 0);
		}

		/// <summary>
		/// Appends the href of each link whose outerHTML contains both a file type and a date
		/// string. A link is added once for every matching type and date pair; for example, one
		/// type and two dates add it twice.
		/// </summary>
		public void GetFileNamesAndLinksHref(ArrayList alFileTypes, ArrayList alDateRange, ArrayList alFileLinks)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksHref() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.links;

			foreach (HTMLAnchorElement anchorElement in elements)
			{
				string outHtml = anchorElement.outerHTML;
				string sInnerHtml = anchorElement.innerHTML;
				string sOuterText = anchorElement.outerText;
				string sInnerText = anchorElement.innerText;
				string href = anchorElement.href;
				foreach (string filterString in alFileTypes)
				{
					if (filterString != null)
					{
						foreach (string dateString in alDateRange)
						{
							if ((dateString != null) && (outHtml.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (outHtml.ToUpper().IndexOf(dateString.ToUpper()) > 0))
							{
								string link = href;
								WriteCaptureLogMessage("Found file link '" + link + "'", 0);
								alFileLinks.Add(link);
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksHref() complete", 0);
		}

		/// <summary>
		/// The link's outerHTML must contain a file type and sFilter, and its innerHTML must
		/// contain a date string past index 0. The key is innerHTML and the value outerHTML, so
		/// repeated matches for the same link overwrite a single entry.
		/// </summary>
		public void GetFileNamesAndLinksWithFilter(ArrayList alFileTypes, ArrayList alFileDates, string sFilter, Hashtable htFileList)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							string key = ieElement.innerHTML;
							string value = ieElement.outerHTML;
							foreach (string sDate in alFileDates)
							{
								if ((sDate != null) && (key.ToUpper().IndexOf(sDate.ToUpper()) > 0))
								{
									WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
									htFileList[key] = value;
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithFilter() complete", 0);
		}

		/// <summary>
		/// List version of the filter search, with no date check: innerHTML and outerHTML are
		/// appended in pairs for every matching file type.
		/// </summary>
		public void GetFileNamesAndLinksWithFilter(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, string sFilter)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							alFileLinks.Add(ieElement.outerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithFilter() complete", 0);
		}

		/// <summary>
		/// Exclusion counterpart: a link qualifies when its outerHTML contains a file type but does
		/// not contain sFilter anywhere, ignoring case.
		/// </summary>
		public void GetFileNamesAndLinksWithoutFilter(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, string sFilter)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithoutFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) < 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							alFileLinks.Add(ieElement.outerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithoutFilter() complete", 0);
		}

		/// <summary>
		/// Exclusion counterpart of the hashtable filter method. The file type must be present,
		/// sFilter absent, and a date string must occur past index 0 of innerHTML; the log entry is
		/// written only when a date matches.
		/// </summary>
		public void GetFileNamesAndLinksWithoutFilter(ArrayList alFileTypes, ArrayList alFileDates, string sFilter, Hashtable htFileList)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithoutFilter() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sFilter.ToUpper()) < 0))
						{
							string key = ieElement.innerHTML;
							string value = ieElement.outerHTML;
							foreach (string sDate in alFileDates)
							{
								if ((sDate != null) && (key.ToUpper().IndexOf(sDate.ToUpper()) > 0))
								{
									WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
									htFileList[key] = value;
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksWithoutFilter() complete", 0);
		}

		/// <summary>
		/// Collects the outerHTML of links that contain a file type but not sExcludeFilter. A link
		/// that matches several types is added once per type.
		/// </summary>
		public void GetFilteredFileLinksByAnchor(ArrayList alFileLinks, ArrayList alFileTypes, string sExcludeFilter)
		{
			WriteCaptureLogMessage("Web Driver method GetFilteredFileLinksByAnchor() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.outerHTML + "'", 0);
							alFileLinks.Add(ieElement.outerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFilteredFileLinksByAnchor() complete", 0);
		}

		/// <summary>
		/// Same include and exclude test as GetFilteredFileLinksByAnchor, collecting innerHTML
		/// instead of outerHTML.
		/// </summary>
		public void GetFilteredFileNamesByAnchor(ArrayList alFileNames, ArrayList alFileTypes, string sExcludeFilter)
		{
			WriteCaptureLogMessage("Web Driver method GetFilteredFileNamesByAnchor() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFilteredFileNamesByAnchor() complete", 0);
		}

		/// <summary>
		/// Applies the same include and exclude test to B elements instead of links, collecting
		/// their innerHTML.
		/// </summary>
		public void GetFilteredFileNamesByBoldText(ArrayList alFileNames, ArrayList alFileTypes, string sExcludeFilter)
		{
			WriteCaptureLogMessage("Web Driver method GetFilteredFileNamesByBoldText() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0) && (showString.ToUpper().IndexOf(sExcludeFilter.ToUpper()) < 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFilteredFileNamesByBoldText() complete", 0);
		}

		/// <summary>
		/// Tests the link's innerHTML (its content, not the tag) with &gt;= 0, so a match at the
		/// first character counts. A link is added once for every range string it contains, under
		/// every type it contains; two ranges and one type add it twice.
		/// </summary>
		public void GetFileNamesByAnchorAndRange(ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesByAnchorAndRange() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.innerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							foreach (string rangeString in alRange)
							{
								if ((rangeString != null) && (showString.ToUpper().IndexOf(rangeString.ToUpper()) >= 0))
								{
									WriteCaptureLogMessage("Found file name '" + showString + "'", 0);
									alFileNames.Add(showString);
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesByAnchorAndRange() complete", 0);
		}

		/// <summary>
		/// Writes the innerText of matching links into sFileNames from index 0 upward, one slot for
		/// each matching type and range pair. The array has to hold every match, because writing
		/// past its end throws an IndexOutOfRangeException. Nothing is logged.
		/// </summary>
		public void GetFileLinksByAnchorAndRange(string[] sFileNames, string[] sFileTypes, string[] sRange)
		{
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
			int outCount = 0;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					string sTestString = ieElement.innerHTML;
					string sShowString = ieElement.outerText;
					string sShowTextString = ieElement.innerText;
					foreach (string filterString in sFileTypes)
					{
						if ((filterString != null) && (sTestString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							foreach (string rangeString in sRange)
							{
								if ((rangeString != null) && (sTestString.ToUpper().IndexOf(rangeString.ToUpper()) >= 0))
								{
									sFileNames[outCount] = sShowTextString;
									outCount++;
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// A state machine over document order. Each A element resets bCheckTypeWithin and sets it
		/// when the link's innerHTML contains a file type. While the flag holds, each later TD is
		/// tested against the range strings, and each match appends the remembered link text. The
		/// cells tested are those after the link, because an enclosing TD precedes it in doc.all.
		/// </summary>
		public void GetFileNamesByTableAndRange(ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesByTableAndRange() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			// rip through the all elements
			// 'A' tags will provide the Filename 
			// 'TD' tags will provide the extension
			// keep all 'A' tags 
			// if a corresponding 'TD' matches append all texts in the ranges

			string sFileString = "";
			string sFileShowTextString = "";
			string sTypeString = "";
			bool bCheckTypeWithin = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					bCheckTypeWithin = false;
					string showString = ieElement.outerHTML;
					sFileString = ieElement.innerHTML;
					sFileShowTextString = ieElement.innerText;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (sFileString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							bCheckTypeWithin = true;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					if (bCheckTypeWithin)
					{
						string showString = ieElement.outerHTML;
						sTypeString = ieElement.innerHTML;
						foreach (string rangeString in alRange)
						{
							if ((rangeString != null) && (sTypeString.ToUpper().IndexOf(rangeString.ToUpper()) >= 0))
							{
								WriteCaptureLogMessage("Found file name '" + sFileShowTextString + "'", 0);
								alFileNames.Add(sFileShowTextString);
								// The remembered text is cleared after a match, but the flag stays
								// set, so further matching cells before the next link append empty
								// strings.
								sFileString = "";
								sFileShowTextString = "";
								sTypeString = "";
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesByTableAndRange() complete", 0);
		}

		/// <summary>
		/// Same scan as GetFileNamesByTableAndRange, also pairing each name with the link's
		/// outerHTML in alFileLinks. Both remembered strings are cleared after a match, so later
		/// matches before the next link add empty entries to both lists together, keeping their
		/// lengths equal.
		/// </summary>
		public void GetFileNamesAndLinksByTableAndRange(ArrayList alFileNames, ArrayList alFileLinks, ArrayList alFileTypes, ArrayList alRange)
		{
			WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksByTableAndRange() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			// rip through the all elements
			// 'A' tags will provide the Filename 
			// 'TD' tags will provide the extension
			// keep all 'A' tags 
			// if a corresponding 'TD' matches append all texts in the ranges

			string sFileString = "";
			string sFileLinkString = "";
			string sFileShowString = "";
			string sFileShowTextString = "";
			string sTypeString = "";
			bool bCheckTypeWithin = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					bCheckTypeWithin = false;
					sFileString = ieElement.outerHTML;
					sFileShowString = ieElement.outerText;
					sFileLinkString = ieElement.innerHTML;
					sFileShowTextString = ieElement.innerText;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (sFileLinkString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							bCheckTypeWithin = true;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					if (bCheckTypeWithin)
					{
						string showString = ieElement.outerHTML;
						sTypeString = ieElement.innerHTML;
						foreach (string rangeString in alRange)
						{
							if ((rangeString != null) && (sTypeString.ToUpper().IndexOf(rangeString.ToUpper()) >= 0))
							{
								WriteCaptureLogMessage("Found file name '" + sFileShowTextString + "'", 0);
								alFileNames.Add(sFileShowTextString);
								alFileLinks.Add(sFileString);
								sFileString = "";
								sFileLinkString = "";
								sFileShowTextString = "";
								sTypeString = "";
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksByTableAndRange() complete", 0);
		}

		/// <summary>
		/// Walks the TABLE, TBODY, TR and TD children of every table, treating the cells as a
		/// sequence of labelled fields. A FILEDATE span cell whose text contains a wanted date sets
		/// sFileID from its span id. FILENAME and FILETYPE cells then set their flags when their
		/// text contains a wanted type and their span id contains sFileID. A VIEW/DOWNLOAD anchor
		/// cell whose markup contains sFileID captures the href. At that anchor cell, the name and
		/// link are stored if all four flags are set, and then every flag is reset.
		/// </summary>
		public void GetFileNamesAndLinksFromMultiTable(ArrayList alFileDates, ArrayList alFileTypes, Hashtable htFileList)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTable() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;
			bool bCheckTableValid = false;
			bool bGotFilename = false;
			bool bGotFiletype = false;
			bool bGotTableLink = false;
			string sFilename = "";
			string sLink = "";
			string sFileID = "";

			// rip through the all elements
			// 'TABLE' tags will provide the tables
			// 'TD' tags within will provide the sections and data we need

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TABLE"))
				{

					// Gets all the nested tags
					IHTMLElementCollection childElements = (IHTMLElementCollection) ieElement.children;
					foreach (IHTMLElement childElement in childElements)
					{
						if (childElement.tagName.ToUpper().Equals("TBODY"))
						{

							// Gets all the nested tags
							IHTMLElementCollection  childElements2 = (IHTMLElementCollection) childElement.children;
							foreach (IHTMLElement childElement2 in childElements2)
							{
								if (childElement2.tagName.ToUpper().Equals("TR"))
								{

									IHTMLElementCollection childElements3 =(IHTMLElementCollection) childElement2.children;
									foreach (IHTMLElement childElement3 in childElements3)
									{
										if (childElement3.tagName.ToUpper().Equals("TD"))
										{
											string showString = childElement3.outerHTML;
											string outText = childElement3.outerText;
											string showText = childElement3.innerHTML;
											string outShowText = childElement3.innerText;

											if ((showText != null) && (outShowText != null))
											{
												// First let's check if this table is valid
												// Do this through looking for the specific features and file dates
												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILEDATE"))
												{
													// Cleared at every date cell and set only when a
													// date matches, so a record whose date does not
													// match cannot be stored, even if the other flags
													// were set earlier.
													bCheckTableValid = false;
													foreach (string sDateString in alFileDates)
													{
														if ((sDateString != null) && outShowText.ToUpper().Contains(sDateString.ToUpper()))
														{
															// Now we know that this is the right table
															// But also get the ID has so that we can identify the file it refers to
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															// Every element under the cell is enumerated as a
															// span. sFileID becomes the id up to, but not
															// including, its last underscore; for example,
															// 'row12_date' gives 'row12'. The last element
															// visited wins.
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																IHTMLElement idElement = (IHTMLElement) spanElement;
																sFileID = idElement.id.Substring(0,idElement.id.LastIndexOf('_'));
																bCheckTableValid = true;
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILENAME"))
												{
													bGotFilename = false;
													foreach (string sTypeString in alFileTypes)
													{
														if ((sTypeString != null) && outShowText.ToUpper().Contains(sTypeString.ToUpper()))
														{
															// First get the Filename
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																// Then get the ID and ensure that this the one in the table
																IHTMLElement idElement = (IHTMLElement) spanElement;
																// Contains ties the filename span to the record
																// whose id prefix was captured in the date cell.
																// sFilename takes the cell's whole innerText.
																if (idElement.id.Contains(sFileID))
																{
																	// Got the Filename
																	bGotFilename = true;
																	sFilename = outShowText;
																}
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILETYPE"))
												{
													bGotFiletype = false;
													// this time we don't require the filename to get the type
													foreach (string sTypeString in alFileTypes)
													{
														if ((sTypeString != null) && outShowText.ToUpper().Contains(sTypeString.ToUpper()))
														{
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																// Then get the ID and ensure that this the one in the table
																IHTMLElement idElement = (IHTMLElement) spanElement;
																if (idElement.id.Contains(sFileID))
																{
																	// Got the Filetype
																	bGotFiletype = true;
																}
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<A") && outShowText.ToUpper().Contains("VIEW/DOWNLOAD"))
												{
													// Search if this is the right table
													// However, we have multiple tables that are valid with downloadlinks so have to make sure
													// that we pic the right one
													// First of all, we can ensure that the ID is part of the show string
													WriteCaptureLogMessage("Got to look for link", 0);
													// The length test rejects the link while no id has
													// been captured. When more than one anchor child
													// exists, the href of the last one is kept.
													if (showText.Contains(sFileID) && (sFileID.Length > 0))
													{
														// Found the link to download this one
														IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.children;
														foreach (IHTMLAnchorElement idElement in childElements4)
														{
															sLink = idElement.href;
														}
														bGotTableLink = true;
														WriteCaptureLogMessage("*Found the Link*", 0);
													}
													if (bCheckTableValid && bGotFilename && bGotFiletype && bGotTableLink)
													{
														// All components message
														WriteCaptureLogMessage("*******all components were found, add the the file!!!****** " + sFilename + "", 0);
														// add the filename and the link to the hash
														int iCount = 1;
														// Makes the key unique by trimming and appending
														// iCount, which is 1 on every loop. A second
														// 'report.pdf' becomes 'report.pdf1' and a third
														// becomes 'report.pdf11'.
														while (htFileList.ContainsKey(sFilename))
														{
															sFilename = sFilename.Trim() + iCount.ToString();
														}
														htFileList.Add(sFilename,sLink);
													}
													else
													{
														// Missing components message
														WriteCaptureLogMessage("xxxxxxxxxxxdidnt find all the componentsxxxxxxxxxxxxxxxx", 0);
													}
													// The flags are reset after every download-link
													// cell, matched or not, so each record has to supply
													// its own date, name and type cells before its link.
													bCheckTableValid = false;
													bGotFilename = false;
													bGotFiletype = false;
													bGotTableLink = false;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTable() complete", 0);
		}

		/// <summary>
		/// Remembers the id of the latest TD whose outerHTML contains a file type. For each later
		/// link containing a type, it appends the link's innerHTML to alFileNames and the
		/// remembered id to alFileIds, so the two lists stay aligned. A TD that encloses the link
		/// contains its markup and is visited first, so it can supply that link's id.
		/// </summary>
		public void GetFileNamesAndIdsFromTableData(ArrayList alFileNames, ArrayList alFileIds, ArrayList alFileTypes)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableData() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			// 'TD' tags will provide the file id
			// 'A' tags will provide the Filename 

			string sIdString = "";

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							WriteCaptureLogMessage("Found file id '" + ieElement.id + "'", 0);
							sIdString = ieElement.id;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							alFileIds.Add(sIdString);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableData() complete", 0);
		}

		/// <summary>
		/// Pairs each matching link with the id of a following INPUT whose outerHTML contains a
		/// file type: a link raises bFilename and that input lowers it. The lists correspond one to
		/// one only when every matching link is followed by its own matching INPUT before the next
		/// matching link.
		/// </summary>
		public void GetFileNamesAndIdsFromTableDataInput(ArrayList alFileNames, ArrayList alFileIds, ArrayList alFileTypes)
		{
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableDataInput() accessed", 0);
            HTMLDocument doc = (HTMLDocument)this.webMain.Document.DomDocument;
            IHTMLElementCollection elements = doc.all;

			// 'A' tags will provide the Filename 
			// the following 'INPUT' tag will provide the file id

			bool bFilename = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							bFilename = true;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("INPUT"))
				{
					if (bFilename == true)
					{
						string showString = ieElement.outerHTML;
						foreach (string filterString in alFileTypes)
						{
							if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
							{
								WriteCaptureLogMessage("Found file ID '" + ieElement.id + "'", 0);
								alFileIds.Add(ieElement.id);
								bFilename = false;
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableDataInput() complete", 0);
		}

		/// <summary>
		/// Runs a document command by name through execCommand with the user interface off and a
		/// null value argument, on the current page; for example, 'SelectAll'.
		/// </summary>
		public void ExecuteCommand(string sCommandToExecute)
		{
			object iSelectAll = null;
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;

            doc.execCommand(sCommandToExecute, false, iSelectAll);
		}

		/// <summary>
		/// Runs the script text in the page's window through execScript, reaching the window by
		/// casting doc.Script to HTMLWindow2. Nothing is logged, and no result is returned.
		/// </summary>
		public void ExecuteJavaScript(string ScriptToExecute)
		{
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            HTMLWindow2 win = doc.Script as HTMLWindow2;

            win.execScript(ScriptToExecute, "javascript");
		}

		/// <summary>
		/// Same as ExecuteJavaScript, but it reaches the window through doc.parentWindow instead of
		/// doc.Script.
		/// </summary>
		public void ExecuteJavaScript2(string ScriptToExecute)
		{
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
            HTMLWindow2 win = (doc.parentWindow) as HTMLWindow2;

            win.execScript(ScriptToExecute, "javascript");
		}

		/// <summary>
		/// Does not evaluate script text. It late-binds to the document's script object and invokes
		/// a member named ScriptToExecute with no arguments, so the argument has to be the name of
		/// a global function, for example 'init' rather than 'init()'.
		/// </summary>
		public void ExecuteJavaScript3(string ScriptToExecute)
		{
            HTMLDocument doc = this.webMain.Document.DomDocument as HTMLDocument;
			object script = doc.Script;
			script.GetType().InvokeMember(ScriptToExecute, BindingFlags.InvokeMethod, null, script, null); 
		}

		/// <summary>
		/// Finds the frame element whose name or id is sFrameName in the top document and reaches
		/// that frame's document through the element's IWebBrowser2 interface. A non-frame match
		/// throws on the cast; a missing name leaves the frame reference null, so reading its
		/// Document throws.
		/// </summary>
		protected IHTMLDocument2 GetDocument2FromFrame(string sFrameName)
		{
			IHTMLDocument2 htmlDoc2 = (IHTMLDocument2)this.webMain.Document.DomDocument;
			HTMLFrameBase tmpFrame = (HTMLFrameBase) htmlDoc2.all.item(sFrameName, 0);
			IWebBrowser2 wb = (IWebBrowser2) tmpFrame;
			htmlDoc2 = (IHTMLDocument2) wb.Document;
			return (htmlDoc2);
		}

		/// <summary>
		/// Same frame lookup, starting from a supplied document instead of the top one;
		/// ClickLinkInSubFrame chains two of these calls to go one frame deeper.
		/// </summary>
		protected IHTMLDocument2 GetDocument2FromFrameDocument(string sFrameName, IHTMLDocument2 htmlDomDocument)
		{
			IHTMLDocument2 htmlDoc2 = htmlDomDocument;
			HTMLFrameBase tmpFrame = (HTMLFrameBase) htmlDoc2.all.item(sFrameName, 0);
			IWebBrowser2 wb = (IWebBrowser2) tmpFrame;
			htmlDoc2 = (IHTMLDocument2) wb.Document;
			return (htmlDoc2);
		}

        /// <summary>
        /// Descends through the frames named in alFrameList in order, looking up each name in the
        /// previous frame's document. For example, ['main', 'content'] returns the document of
        /// frame 'content' inside frame 'main'. An empty list returns the top document.
        /// </summary>
        protected IHTMLDocument2 GetDocument2FromFrameList(ArrayList alFrameList)
		{
            IHTMLDocument2 htmlDoc2 = (IHTMLDocument2)this.webMain.Document.DomDocument;
			foreach (string sFrameName in alFrameList)
			{
				HTMLFrameBase tmpFrame = (HTMLFrameBase) htmlDoc2.all.item(sFrameName, 0);
				IWebBrowser2 wb = (IWebBrowser2) tmpFrame;
				htmlDoc2 = (IHTMLDocument2) wb.Document;
			}
			return (htmlDoc2);
		}

		/// <summary>
		/// Finds an input by name or id inside one named frame. As with GetElement, a match that is
		/// not an input throws on the cast.
		/// </summary>
		protected HTMLInputElement GetElementInFrame(string sFrameName, string sElementName)
		{
			WriteCaptureLogMessage("Web Driver method GetElementInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			WriteCaptureLogMessage("Web Driver method GetElementInFrame() complete", 0);
			return (HTMLInputElement)htmlDoc2.all.item(sElementName, 0);
		}

		/// <summary>
		/// Frame-list counterpart of GetElementInFrame: the element is looked up in the innermost
		/// document that GetDocument2FromFrameList reaches.
		/// </summary>
		protected HTMLInputElement GetElementInFrameList(ArrayList alFrameList, string sElementName)
		{
			WriteCaptureLogMessage("Web Driver method GetElementInFrameList() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			WriteCaptureLogMessage("Web Driver method GetElementInFrameList() complete", 0);
			return (HTMLInputElement)htmlDoc2.all.item(sElementName, 0);
		}

		/// <summary>
		/// Indexed lookup inside a named frame. Each call resolves the frame again before asking
		/// for the iElementIndex-th element with that name.
		/// </summary>
		protected HTMLInputElement GetElementByIndexInFrame(string sFrameName, string sElementName, int iElementIndex)
		{
			WriteCaptureLogMessage("Web Driver method GetElementByIndexInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			WriteCaptureLogMessage("Web Driver method GetElementByIndexInFrame() complete", 0);
			return (HTMLInputElement)htmlDoc2.all.item(sElementName, iElementIndex.ToString());
		}

		/// <summary>
		/// Frame version of ClickButton: activate, clear attributes and click, then return true
		/// unless an exception escapes.
		/// </summary>
		public bool ClickButtonInFrame(string sFrameName, string sButtonName)
		{			
			WriteCaptureLogMessage("Web Driver method ClickButtonInFrame() accessed", 0);
			HTMLInputElement btn = GetElementInFrame(sFrameName, sButtonName);
			WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
			btn.setActive();
			WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
			btn.clearAttributes();
			WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
			btn.click();
			WriteCaptureLogMessage("Web Driver method ClickButtonInFrame() complete", 0);
			return true;
		}
		/// <summary>
		/// Walks the elements named sButtonName in the frame by index until one has a value exactly
		/// equal to sButtonValue (case-sensitive) or the index runs past the last match. Each index
		/// step resolves the frame again.
		/// </summary>
		public bool ClickButtonWithValueInFrame(string sFrameName, string sButtonName, string sButtonValue)
		{			
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueInFrame() accessed", 0);
			int count = 0;
			bool bButtonClicked = false;
			HTMLInputElement btn = GetElementByIndexInFrame(sFrameName, sButtonName, count); 
			while ((btn != null) && (!bButtonClicked))
			{
				if (btn.value.Equals(sButtonValue))
				{
					WriteCaptureLogMessage("Setting active button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
					btn.setActive();
					WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
					btn.clearAttributes();
					WriteCaptureLogMessage("Clicking on button '" + sButtonName + "' with value '" + sButtonValue + "'", 0);
					btn.click();
					bButtonClicked = true;
				}
				count++;
				btn = GetElementByIndexInFrame(sFrameName, sButtonName, count); 
			}
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueInFrame() complete", 0);
			return bButtonClicked;
		}

		/// <summary>
		/// Frame version of ClickButtonWithValueAndText: exact value match plus sButtonText
		/// anywhere in the outerHTML, ignoring case.
		/// </summary>
		public bool ClickButtonWithValueAndTextInFrame(string sFrameName, string sButtonName, string sButtonValue, string sButtonText)
		{			
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueAndTextInFrame() accessed", 0);
			int count = 0;
			bool bButtonClicked = false;
			HTMLInputElement btn = GetElementByIndexInFrame(sFrameName, sButtonName, count); 

			while ((btn != null) && (!bButtonClicked))
			{
				if (btn.value.Equals(sButtonValue) && (btn.outerHTML.ToUpper().IndexOf(sButtonText.ToUpper()) >= 0))
				{
					WriteCaptureLogMessage("Setting active button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.setActive();
					WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.clearAttributes();
					WriteCaptureLogMessage("Clicking on button '" + sButtonName + "' with value '" + sButtonValue + "' and text '" + sButtonText + "'", 0);
					btn.click();
					bButtonClicked = true;
				}
				count++;
				btn = GetElementByIndexInFrame(sFrameName, sButtonName, count); 
			}
			WriteCaptureLogMessage("Web Driver method ClickButtonWithValueAndTextInFrame() complete", 0);
			return bButtonClicked;
		}

		/// <summary>
		/// Frame-list version of ClickButton, operating on the innermost frame named by
		/// alFrameList.
		/// </summary>
		public bool ClickButtonInFrameList(ArrayList alFrameList, string sButtonName)
		{			
			WriteCaptureLogMessage("Web Driver method ClickButtonInFrameList() accessed", 0);
			HTMLInputElement btn = GetElementInFrameList(alFrameList, sButtonName);
			WriteCaptureLogMessage("Setting active button '" + sButtonName + "'", 0);
			btn.setActive();
			WriteCaptureLogMessage("Clearing attributes for button '" + sButtonName + "'", 0);
			btn.clearAttributes();
			WriteCaptureLogMessage("Clicking on button '" + sButtonName + "'", 0);
			btn.click();
			WriteCaptureLogMessage("Web Driver method ClickButtonInFrameList() complete", 0);
			return true;
		}

		/// <summary>
		/// Clicks the first link in the frame whose outerHTML contains sLinkName, ignoring case,
		/// after a three-second pause, and reports whether a click happened.
		/// </summary>
		public bool ClickLinkInFrame(string sFrameName, string sLinkName)
		{
			WriteCaptureLogMessage("Web Driver method ClickLinkInFrame() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' in frame '" + sFrameName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "' in frame '" + sFrameName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						returnStatus = true;
						break;
					}
				}
			}
			if (!returnStatus)
			{
				WriteCaptureLogMessage("Link '" + sLinkName + "' not found in frame '" + sFrameName + "'", 0);
			}
			WriteCaptureLogMessage("Web Driver method ClickLinkInFrame() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Logs the top-level URL, then searches the innermost frame of alFrameList. Like
		/// ClickLinkInFrame, it clicks the first matching link after a three-second pause.
		/// </summary>
		public bool ClickLinkInFrameList(ArrayList alFrameList, string sLinkName, bool bWait)
		{			
			WriteCaptureLogMessage("Web Driver method ClickLinkInFrameList() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection elements = htmlDoc2.all;
			string startUrl = GetLocationUrl();

			WriteCaptureLogMessage("Original URL is " + startUrl  + "", 0);

			WriteCaptureLogMessage("Searching for link '" + sLinkName + "' in frame list", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Link found, clicking link '" + sLinkName + "' in frame list", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						returnStatus = true;
						break;
					}
				}
			}
			if (!returnStatus)
			{
				WriteCaptureLogMessage("Link '" + sLinkName + "' not found in frame list", 0);
			}
			WriteCaptureLogMessage("Web Driver method ClickLinkInFrameList() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Resolves a frame inside a frame, then delegates the search to ClickLinkInDocument2.
		/// Nothing is logged.
		/// </summary>
		public bool ClickLinkInSubFrame(string sFrameParent, string sFrameChild, string sLinkName)
		{
			IHTMLDocument2 parentDoc = GetDocument2FromFrame(sFrameParent);
			IHTMLDocument2 childDoc = GetDocument2FromFrameDocument(sFrameChild, parentDoc);
			return ClickLinkInDocument2(sLinkName, childDoc);
		}

		/// <summary>
		/// Clicks the first matching link in the given document immediately, without the
		/// three-second pause the other link methods use, and without logging.
		/// </summary>
		public bool ClickLinkInDocument2(string sLinkName, IHTMLDocument2 htmlDocument)
		{
			IHTMLElementCollection elements = htmlDocument.all;
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sLinkName.ToUpper()) >= 0)
					{
						ieElement.click();
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Frame version of ClickImage: the first IMG whose outerHTML contains sImageId, ignoring
		/// case, clicked after a three-second pause.
		/// </summary>
		public bool ClickImageInFrame(string sFrameName, string sImageId)
		{		
			WriteCaptureLogMessage("Web Driver method ClickImageInFrame() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			WriteCaptureLogMessage("Searching for image '" + sImageId + "' in frame '" + sFrameName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("IMG"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sImageId.ToUpper()) >= 0)
					{
						WriteCaptureLogMessage("Image found, clicking image '" + sImageId + "' in frame '" + sFrameName + "'", 0);
						System.Threading.Thread.Sleep(3000);
						ieElement.click();
						returnStatus = true;
						break;
					}
				}
			}
			if (!returnStatus)
			{
				WriteCaptureLogMessage("Image '" + sImageId + "' not found in frame '" + sFrameName + "'", 0);
			}
			WriteCaptureLogMessage("Web Driver method ClickImageInFrame() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Like ClickCheckbox, clicks every INPUT in the frame whose markup contains the name past
		/// index 0, case-sensitively.
		/// </summary>
		public void ClickCheckBoxInFrame(string sFrameName, string sCheckBoxName)
		{
			WriteCaptureLogMessage("Web Driver method ClickCheckBoxInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.Equals("INPUT"))
				{
					string showString = ieElement.outerHTML;
					if (showString.IndexOf(sCheckBoxName) > 0)
					{
						WriteCaptureLogMessage("Found check box '" + showString + "' in frame '" + sFrameName + "', clicking it", 0);
						ieElement.click();
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method ClickCheckBoxInFrame() complete", 0);
			return;
		}

		/// <summary>
		/// Matches INPUT elements by exact name and value, ignoring case, rather than by substring.
		/// With bWait, each click is followed by WaitForPage, which can take up to a minute, and a
		/// two-second pause; the scan then continues over the same collection. Returns true
		/// whenever no exception escapes.
		/// </summary>
		public bool ClickRadioButtonInFrameList(ArrayList alFrameList, string sRadioButtonName, string sRadioButtonValue, bool bWait)
		{
			WriteCaptureLogMessage("Web Driver method ClickCheckBoxInFrameList() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection elements = htmlDoc2.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.Equals("INPUT"))
				{
					IHTMLInputElement radioButton = ieElement as IHTMLInputElement;	
					if (radioButton.name.ToUpper().Equals(sRadioButtonName.ToUpper()) && radioButton.value.ToUpper().Equals(sRadioButtonValue.ToUpper()))
					{
						WriteCaptureLogMessage("Found radio button '" + sRadioButtonName + "' with value '" + sRadioButtonValue + "' in frame list, clicking it", 0);
						ieElement.click();

						if (bWait)
						{
							WaitForPage();
							System.Threading.Thread.Sleep(2000);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method ClickCheckBoxInFrameList() complete", 0);
			return true;
		}

		/// <summary>
		/// Focuses, then sets, an input found by name or id in one named frame; a missing input
		/// makes the focus call throw.
		/// </summary>
		public void SetEditBoxInFrame(string sFrameName, string sEditBoxName, string sValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetEditBoxInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			HTMLInputElement edit = (HTMLInputElement) htmlDoc2.all.item(sEditBoxName, 0); 
			WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "' in frame '" + sFrameName + "'", 0);
			edit.focus();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;
			WriteCaptureLogMessage("Web Driver method SetEditBoxInFrame() complete", 0);
		}

		/// <summary>
		/// Clicks, then sets, an input in one named frame, so any click handler runs before the
		/// value changes.
		/// </summary>
		public void ClickAndSetEditBoxInFrame(string sFrameName, string sEditBoxName, string sValue)
		{			
			WriteCaptureLogMessage("Web Driver method ClickAndSetEditBoxInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			HTMLInputElement edit = (HTMLInputElement) htmlDoc2.all.item(sEditBoxName, 0); 
			WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "' in frame '" + sFrameName + "'", 0);
			edit.click();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;
			WriteCaptureLogMessage("Web Driver method ClickAndSetEditBoxInFrame() complete", 0);
		}

		/// <summary>
		/// Frame-list version of SetEditBoxInFrame, working on the innermost frame named by
		/// alFrameList.
		/// </summary>
		public void SetEditBoxInFrameList(ArrayList alFrameList, string sEditBoxName, string sValue)
		{			
			WriteCaptureLogMessage("Web Driver method SetEditBoxInFrameList() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			HTMLInputElement edit = (HTMLInputElement) htmlDoc2.all.item(sEditBoxName, 0); 
			WriteCaptureLogMessage("Setting focus on edit box '" + sEditBoxName + "' in frame list", 0);
			edit.focus();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;
			WriteCaptureLogMessage("Web Driver method SetEditBoxInFrameList() complete", 0);
		}

		/// <summary>
		/// Frame-list version of ClickAndSetEditBoxInFrame.
		/// </summary>
		public void ClickAndSetEditBoxInFrameList(ArrayList alFrameList, string sEditBoxName, string sValue)
		{			
			WriteCaptureLogMessage("Web Driver method ClickAndSetEditBoxInFrameList() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			HTMLInputElement edit = (HTMLInputElement) htmlDoc2.all.item(sEditBoxName, 0); 
			WriteCaptureLogMessage("Clicking edit box '" + sEditBoxName + "' in frame list", 0);
			edit.click();
			WriteCaptureLogMessage("Setting value '" + sValue + "' on edit box '" + sEditBoxName + "'", 0);
			edit.value = sValue;
			WriteCaptureLogMessage("Web Driver method ClickAndSetEditBoxInFrameList() complete", 0);
		}

		/// <summary>
		/// Frame-list version of SetDropBoxValueAlternate, without the null-text case. An option
		/// whose texts are null is passed over and the walk continues to later elements.
		/// </summary>
		public bool SetDropBoxValueInFrameList(ArrayList alFrameList, string sDropBoxName, string sSelectValue)
		{			
            WriteCaptureLogMessage("Web Driver method SetDropBoxValueInFrameList() accessed", 0);
            IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
            IHTMLElementCollection elements = htmlDoc2.all;
            IEnumerator elementEnumerator = elements.GetEnumerator();
            while (elementEnumerator.MoveNext())
            {
                IHTMLElement ieFirstElement = elementEnumerator.Current as IHTMLElement;
                if (ieFirstElement.tagName.ToUpper().Equals("OPTION") &&
                    (ieFirstElement.outerHTML.ToUpper().IndexOf("SELECTED") > 0) &&
                    (ieFirstElement.parentElement.outerHTML.ToUpper().IndexOf(sDropBoxName.ToUpper()) > 0))
                {
                    while (elementEnumerator.MoveNext())
                    {
                        IHTMLElement ieSecondElement = elementEnumerator.Current as IHTMLElement;
                        if (ieSecondElement.tagName.ToUpper().Equals("OPTION") && (ieSecondElement.innerText != null) && (ieSecondElement.outerText != null))
                        {
                            if ((ieSecondElement.innerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0) ||
                                (ieSecondElement.outerText.Trim().ToUpper().IndexOf(sSelectValue.Trim().ToUpper()) >= 0))
                            {
                                // Found the option
                                WriteCaptureLogMessage("Found option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
                                WriteCaptureLogMessage("Web Driver method SelectDropBoxValueInFrameList() complete", 0);
                                ieFirstElement.innerText = ieSecondElement.innerText;
                                ieFirstElement.outerText = ieSecondElement.outerText;
                                return true;
                            }
                            else if ((ieSecondElement.innerText.Trim().Length == 0) && (ieSecondElement.outerText.Trim().Length == 0))
                            {
                                // this is the end - blanked all items and still couldn't find an option
                                WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
                                WriteCaptureLogMessage("Web Driver method SetDropBoxValueInFrameList() complete", 0);
                                return false;
                            }
                            else
                            {
                                // blank out element and keep searching
                                ieSecondElement.innerText = "";
                                ieSecondElement.outerText = "";
                            }
                        }
                    }
                }
            }
            WriteCaptureLogMessage("Could not find option '" + sSelectValue + "' for drop box '" + sDropBoxName + "' in frame list", 0);
            WriteCaptureLogMessage("Web Driver method SetDropBoxValueInFrameList() complete", 0);
            return false;
		}

		/// <summary>
		/// Submits the first form whose name or id is sFormName in the frame; a null or non-form
		/// lookup lets an exception escape.
		/// </summary>
		public bool SubmitFormInFrame(string sFrameName, string sFormName)
		{			
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLFormElement form = (IHTMLFormElement)htmlDoc2.all.item(sFormName, 0);
			WriteCaptureLogMessage("Submitting form '" + sFormName + "' in frame '" + sFrameName + "'", 0);
			form.submit();
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrame() complete", 0);
			return true;
		}

		/// <summary>
		/// Submits every FORM in the frame whose outerHTML contains sFormContents past index 0,
		/// ignoring case, and reports whether any form was submitted.
		/// </summary>
		public bool SubmitFormInFrameByContents(string sFrameName, string sFormContents)
		{			
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrameByContents() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;
			
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("FORM"))
				{
					string showString = ieElement.outerHTML;
					if (showString.ToUpper().IndexOf(sFormContents.ToUpper()) > 0)
					{
						IHTMLFormElement form = (IHTMLFormElement) ieElement;
						WriteCaptureLogMessage("Submitting form containing '" + sFormContents + "' in frame '" + sFrameName + "'", 0);
						form.submit();
						returnStatus = true;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrameByContents() complete", 0);
			return returnStatus;
		}

		public bool SubmitFormInFrameList(ArrayList alFrameList, string sFormName)
		{			
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrameList() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLFormElement form = (IHTMLFormElement)htmlDoc2.all.item(sFormName, 0);
			WriteCaptureLogMessage("Submitting form '" + sFormName + "'", 0);
			form.submit();
			WriteCaptureLogMessage("Web Driver method SubmitFormInFrameList() complete", 0);
			return true;
		}

		/// <summary>
		/// Scans every element even after a hit, and returns true if any element's innerText
		/// contains sMessage, ignoring case.
		/// </summary>
		public bool CheckFrameForMessage(string sFrameName, string sMessage)
		{			
			WriteCaptureLogMessage("Web Driver method CheckFrameForMessage() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;
			
			WriteCaptureLogMessage("Searching for message string '" + sMessage + "' in frame '" + sFrameName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.innerText != null)
				{
					if (ieElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0)
					{
						returnStatus = true;
					}
				}
			}
			if (returnStatus)
			{
				WriteCaptureLogMessage("Message string '" + sMessage + "' was found in frame '" + sFrameName + "'", 0);
			}
			else
			{
				WriteCaptureLogMessage("Message string '" + sMessage + "' was not found in frame '" + sFrameName + "'", 0);
			}
			WriteCaptureLogMessage("Web Driver method CheckFrameForMessage() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Frame-list version of CheckFrameForMessage, with the same full scan.
		/// </summary>
		public bool CheckFrameListForMessage(ArrayList alFrameList, string sMessage)
		{			
			WriteCaptureLogMessage("Web Driver method CheckFrameListForMessage() accessed", 0);
			bool returnStatus = false;
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection elements = htmlDoc2.all;
			
			WriteCaptureLogMessage("Searching for message string '" + sMessage + "' in frame list", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.innerText != null)
				{
					if (ieElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0)
					{
						returnStatus = true;
					}
				}
			}
			if (returnStatus)
			{
				WriteCaptureLogMessage("Message string '" + sMessage + "' was found in frame list", 0);
			}
			else
			{
				WriteCaptureLogMessage("Message string '" + sMessage + "' was not found in frame list", 0);
			}
			WriteCaptureLogMessage("Web Driver method CheckFrameListForMessage() complete", 0);
			return returnStatus;
		}

		/// <summary>
		/// Frame version of GetTableDataAfterBoldText: the innerText of the first TD after the
		/// matching bold text, in document order.
		/// </summary>
		public string GetTableDataAfterBoldTextInFrame(string sFrameName, string sBoldText)
		{			
			WriteCaptureLogMessage("Web Driver method GetTableDataAfterBoldTextInFrame() accessed", 0);
			bool bBoldFound = false;
			string returnString = "";
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			WriteCaptureLogMessage("Searching for bold text '" + sBoldText + "' in frame '" + sFrameName + "'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					string showString = ieElement.innerText;
					if ((showString != null) && (showString.ToUpper().IndexOf(sBoldText.ToUpper()) >= 0))
					{
						WriteCaptureLogMessage("Found bold text '" + showString + "' in frame '" + sFrameName + "'", 0);
						bBoldFound = true;
					}
				}
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					if (bBoldFound)
					{
						returnString = ieElement.innerText;
						WriteCaptureLogMessage("Found table data '" + returnString + "' in frame '" + sFrameName + "'", 0);
						break;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetTableDataAfterBoldTextInFrame() complete", 0);
			return returnString;
		}

		/// <summary>
		/// Reverse pairing: the first B after a TD whose text contains sTableDataMatch. A bold
		/// element inside that very cell follows the cell in doc.all, so it can be the result.
		/// </summary>
		public string GetBoldTextFromTableDataInFrameList(ArrayList alFrameList, string sTableDataMatch)
		{			
			WriteCaptureLogMessage("Web Driver method GetBoldTextFromTableDataInFrameList() accessed", 0);
			bool bTableDataMatchFound = false;
			string returnString = "";
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection elements = htmlDoc2.all;

			WriteCaptureLogMessage("Searching for bold text '" + returnString + "' in frame list'", 0);
			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					string showString = ieElement.innerText;
					if ((showString != null) && (showString.ToUpper().IndexOf(sTableDataMatch.ToUpper()) >= 0))
					{
						WriteCaptureLogMessage("Found table data match '" + sTableDataMatch + "' in frame list", 0);
						bTableDataMatchFound = true;
					}
				}
				if (ieElement.tagName.ToUpper().Equals("B"))
				{
					if (bTableDataMatchFound)
					{
						returnString = ieElement.innerText;
						WriteCaptureLogMessage("Found bold text '" + returnString + "' in frame list", 0);
						break;
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetBoldTextFromTableDataInFrameList() complete", 0);
			return returnString;
		}

		/// <summary>
		/// Writes the frame body's rendered text to the file, overwriting any existing file.
		/// </summary>
		public void CreateTextFileFromDocumentInFrame(string sFrameName, string sFilePathName)
		{           
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocumentInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);

			StreamWriter webStream = new StreamWriter(sFilePathName);
			webStream.Write(htmlDoc2.body.innerText);
			webStream.Close();
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromDocumentInFrame() complete", 0);
		}

		/// <summary>
		/// Frame version of GetExactFileNames: it appends the innerHTML of links whose markup
		/// contains a file type past index 0.
		/// </summary>
		public void GetExactFileNamesInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileTypes)
		{			
			WriteCaptureLogMessage("Web Driver method GetExactFileNamesInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) > 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetExactFileNamesInFrame() complete", 0);
		}

		/// <summary>
		/// Frame version of GetFileNamesByTableAndRange, with the same link-then-cell state machine
		/// and the same clearing of the remembered text after a match.
		/// </summary>
		public void GetFileNamesByTableAndRangeInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileTypes, ArrayList alRange)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesByTableAndRangeInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			// rip through the all elements
			// 'A' tags will provide the Filename 
			// 'TD' tags will provide the extension
			// keep all 'A' tags 
			// if a corresponding 'TD' matches append all texts in the ranges

			string sFileString = "";
			string sFileShowTextString = "";
			string sTypeString = "";
			bool bCheckTypeWithin = false;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					bCheckTypeWithin = false;
					string showString = ieElement.outerHTML;
					sFileString = ieElement.innerHTML;
					sFileShowTextString = ieElement.innerText;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (sFileString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							bCheckTypeWithin = true;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					if (bCheckTypeWithin)
					{
						string showString = ieElement.outerHTML;
						sTypeString = ieElement.innerHTML;
						foreach (string rangeString in alRange)
						{
							if ((rangeString != null) && (sTypeString.ToUpper().IndexOf(rangeString.ToUpper()) >= 0))
							{
								WriteCaptureLogMessage("Found file name '" + sFileShowTextString + "'", 0);
								alFileNames.Add(sFileShowTextString);
								sFileString = "";
								sFileShowTextString = "";
								sTypeString = "";
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesByTableAndRangeInFrameInFrame() complete", 0);
		}

		/// <summary>
		/// Frame version of GetFileNamesAndIdsFromTableData: remembered TD ids are paired with
		/// later matching links.
		/// </summary>
		public void GetFileNamesAndIdsFromTableDataInFrame(string sFrameName, ArrayList alFileNames, ArrayList alFileIds, ArrayList alFileTypes)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableDataInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			IHTMLElementCollection elements = htmlDoc2.all;

			// 'TD' tags will provide the file id
			// 'A' tags will provide the Filename 

			string sIdString = "";

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TD"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							WriteCaptureLogMessage("Found file id '" + ieElement.id + "'", 0);
							sIdString = ieElement.id;
						}
					}
				}
				if (ieElement.tagName.ToUpper().Equals("A"))
				{
					string showString = ieElement.outerHTML;
					foreach (string filterString in alFileTypes)
					{
						if ((filterString != null) && (showString.ToUpper().IndexOf(filterString.ToUpper()) >= 0))
						{
							WriteCaptureLogMessage("Found file name '" + ieElement.innerHTML + "'", 0);
							alFileNames.Add(ieElement.innerHTML);
							alFileIds.Add(sIdString);
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndIdsFromTableDataInFrame() complete", 0);
		}

		/// <summary>
		/// Frame version of GetFileNamesAndLinksFromMultiTable, with the same field sequence and
		/// key rule, plus a log entry at each step.
		/// </summary>
		public void GetFileNamesAndLinksFromMultiTableInFrame(string sFrameName, ArrayList alFileDates, ArrayList alFileTypes, Hashtable htFileList)
		{			
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			WriteCaptureLogMessage("htmlDocument2.title is " + htmlDoc2.title + "", 0);
			IHTMLElementCollection elements = htmlDoc2.all;
			bool bCheckTableValid = false;
			bool bGotFilename = false;
			bool bGotFiletype = false;
			bool bGotTableLink = false;
			string sFilename = "";
			string sLink = "";
			string sFileID = "";

			// rip through the all elements
			// 'TABLE' tags will provide the tables
			// 'TD' tags within will provide the sections and data we need

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TABLE"))
				{
					
					// Gets all the nested tags
					IHTMLElementCollection childElements = (IHTMLElementCollection) ieElement.children;
					foreach (IHTMLElement childElement in childElements)
					{
						if (childElement.tagName.ToUpper().Equals("TBODY"))
						{
						
							// Gets all the nested tags
							IHTMLElementCollection  childElements2 = (IHTMLElementCollection) childElement.children;
							foreach (IHTMLElement childElement2 in childElements2)
							{
								if (childElement2.tagName.ToUpper().Equals("TR"))
								{

									IHTMLElementCollection childElements3 =(IHTMLElementCollection) childElement2.children;
									foreach (IHTMLElement childElement3 in childElements3)
									{
										if (childElement3.tagName.ToUpper().Equals("TD"))
										{
											string showString = childElement3.outerHTML;
											string outText = childElement3.outerText;
											string showText = childElement3.innerHTML;
											string outShowText = childElement3.innerText;

											if ((showText != null) && (outShowText != null))
											{
												// First let's check if this table is valid
												// Do this through looking for the specific features and file dates
												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILEDATE"))
												{
													WriteCaptureLogMessage("Got to look for the date", 0);
													bCheckTableValid = false;
													foreach (string sDateString in alFileDates)
													{
														if ((sDateString != null) && outShowText.ToUpper().Contains(sDateString.ToUpper()))
														{
															// Now we know that this is the right table
															// But also get the ID has so that we can identify the file it refers to
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																IHTMLElement idElement = (IHTMLElement) spanElement;
																// Same id-prefix rule as the main-document version:
																// the text before the last underscore of the span
																// id.
																sFileID = idElement.id.Substring(0,idElement.id.LastIndexOf('_'));
																WriteCaptureLogMessage("*Found a matching date " + sDateString + "*", 0);
																WriteCaptureLogMessage("FileID is" + sFileID + "",0);
																bCheckTableValid = true;
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILENAME"))
												{
													WriteCaptureLogMessage("Got to look for the Filename", 0);
													bGotFilename = false;
													foreach (string sTypeString in alFileTypes)
													{
														if ((sTypeString != null) && outShowText.ToUpper().Contains(sTypeString.ToUpper()))
														{
															// First get the Filename
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																// Then get the ID and ensure that this the one in the table
																IHTMLElement idElement = (IHTMLElement) spanElement;
																if (idElement.id.Contains(sFileID))
																{
																	// Got the Filename
																	bGotFilename = true;
																	sFilename = outShowText;
																	WriteCaptureLogMessage("*Found filename " + sFilename + "*", 0);
																}
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<SPAN") && showText.ToUpper().Contains("FILETYPE"))
												{
													WriteCaptureLogMessage("Got to look for the FileType", 0);
													bGotFiletype = false;
													// this time we don't require the filename to get the type
													foreach (string sTypeString in alFileTypes)
													{
														if ((sTypeString != null) && outShowText.ToUpper().Contains(sTypeString.ToUpper()))
														{
															IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.all;
															foreach (IHTMLSpanElement spanElement in childElements4)
															{
																// Then get the ID and ensure that this the one in the table
																IHTMLElement idElement = (IHTMLElement) spanElement;
																if (idElement.id.Contains(sFileID))
																{
																	// Got the Filetype
																	bGotFiletype = true;
																	WriteCaptureLogMessage("*Found matching FileType " + sTypeString + "*", 0);
																}
															}
														}
													}
												}

												if (showText.ToUpper().StartsWith("<A") && outShowText.ToUpper().Contains("VIEW/DOWNLOAD"))
												{
													// Search if this is the right table
													// However, we have multiple tables that are valid with downloadlinks so have to make sure
													// that we pic the right one
													// First of all, we can ensure that the ID is part of the show string
													WriteCaptureLogMessage("Got to look for link", 0);
													if (showText.Contains(sFileID) && (sFileID.Length > 0))
													{
														// Found the link to download this one
														IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.children;
														foreach (IHTMLAnchorElement idElement in childElements4)
														{
															sLink = idElement.href;
														}
														bGotTableLink = true;
														WriteCaptureLogMessage("*Found the Link*", 0);
													}
													if (bCheckTableValid && bGotFilename && bGotFiletype && bGotTableLink)
													{
														// All components message
														WriteCaptureLogMessage("*******all components were found, add the the file!!!****** " + sFilename + "", 0);
														// add the filename and the link to the hash
														int iCount = 1;
														// Same collision rule as the main-document version:
														// trim, then append '1' until the key is unused.
														while (htFileList.ContainsKey(sFilename))
														{
															sFilename = sFilename.Trim() + iCount.ToString();
														}
														htFileList.Add(sFilename,sLink);
													}
													else
													{
														// Missing components message
														WriteCaptureLogMessage("xxxxxxxxxxxdidnt find all the componentsxxxxxxxxxxxxxxxx", 0);
													}
													bCheckTableValid = false;
													bGotFilename = false;
													bGotFiletype = false;
													bGotTableLink = false;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method GetFileNamesAndLinksFromMultiTableInFrame() complete", 0);
		}

		/// <summary>
		/// Builds one DownloadFileData per table row. TD cells are counted per row, and among the
		/// cells whose outerHTML contains FORMTEXT, columns 1 to 4 give the subject, name, summary
		/// and date. Column 5 gives the view, download and delete links from anchors two levels
		/// down. A record is stored when its delete link is seen and its name is set, keyed by the
		/// name without its first character.
		/// </summary>
		public void GetFileNamesAndLinksFromMultiTableInFrameList(ArrayList alFrameList, Hashtable htFileData)
		{			
			WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() accessed", 0);
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrameList(alFrameList);
			IHTMLElementCollection elements = htmlDoc2.all;

			foreach (IHTMLElement ieElement in elements)
			{
				if (ieElement.tagName.ToUpper().Equals("TABLE"))
				{
					IHTMLElementCollection childElements = (IHTMLElementCollection) ieElement.children;
					foreach (IHTMLElement childElement in childElements)
					{
						if (childElement.tagName.ToUpper().Equals("TBODY"))
						{
							IHTMLElementCollection childElements2 = (IHTMLElementCollection) childElement.children;
							foreach (IHTMLElement childElement2 in childElements2)
							{
								if (childElement2.tagName.ToUpper().Equals("TR"))
								{
									IHTMLElementCollection childElements3 =(IHTMLElementCollection) childElement2.children;
									int iColumnCounter = 0;
									DownloadFileData tempData = new DownloadFileData();

									foreach (IHTMLElement childElement3 in childElements3)
									{
										if (childElement3.tagName.ToUpper().Equals("TD"))
										{
											// Counted for every TD, including cells without
											// FORMTEXT, so column numbers are positions within the
											// row.
											iColumnCounter++;
											string showString = childElement3.outerHTML;
											string outText = childElement3.outerText;
											string showText = childElement3.innerHTML;
											string outShowText = childElement3.innerText;

											if ((showString != null) && (showText != null) && (outText != null) && (outShowText != null) && showString.ToUpper().Contains("FORMTEXT"))
											{
												switch(iColumnCounter)
												{
													case 1:
														tempData.FileSubject = outShowText;
														break;
													case 2:
														tempData.FileName = outShowText;
														break;
													case 3:
														tempData.FileSummary = outShowText;
														break;
													case 4:
														tempData.FileDate = outShowText;
														break;
													case 5:
														IHTMLElementCollection childElements4 = (IHTMLElementCollection) childElement3.children;
														foreach (IHTMLElement childElement4 in childElements4)
														{
															IHTMLElementCollection childElements5 = (IHTMLElementCollection) childElement4.children;
															foreach (IHTMLElement childElement5 in childElements5)
															{
																if (childElement5.outerText != null)
																{
																	IHTMLAnchorElement ochild = childElement5 as IHTMLAnchorElement;

																	// The three tests are independent, so an anchor
																	// whose text contains both READ and DOWNLOAD sets
																	// both links.
																	if (childElement5.outerText.ToUpper().Contains("READ"))
																	{
																		tempData.FileViewLink = ochild.href;
																	}

																	if (childElement5.outerText.ToUpper().Contains("DOWNLOAD"))
																	{
																		tempData.FileDownloadLink = ochild.href;
																	}

																	if (childElement5.outerText.ToUpper().Contains("DELETE"))
																	{
																		tempData.FileDeleteLink = ochild.href;
																		if (tempData.FileName != null)
																		{
																			// Drops the first character of the name before
																			// keying; for example, ' report.pdf' becomes
																			// 'report.pdf'. Collisions are handled as in the
																			// multi-table methods: trim, then append '1'.
																			string sStringToProcess = tempData.FileName.Remove(0,1);
																			int iCount = 1;
																			while (htFileData.ContainsKey(sStringToProcess))
																			{
																				sStringToProcess = sStringToProcess.Trim() + iCount.ToString();
																			}
																			// The record is stored at the delete link, so its
																			// view and download links are included only if they
																			// came before the delete link in column 5.
																			htFileData.Add(sStringToProcess,tempData);
																		}
																	}
																}
															}
														}
														break;
													default:
														// Ignore
														break;
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
			WriteCaptureLogMessage("IE Driver method GetFileNamesAndLinksFromMultiTable() complete", 0);
		}

		/// <summary>
		/// Runs script text through execScript in the named frame's window, reached through that
		/// frame document's Script object.
		/// </summary>
		public void ExecuteJavaScriptInFrame(string sFrameName, string ScriptToExecute)
		{			
			IHTMLDocument2 htmlDoc2 = GetDocument2FromFrame(sFrameName);
			HTMLWindow2 win = htmlDoc2.Script as HTMLWindow2;
			win.execScript(ScriptToExecute, "javascript");
		}

		/// <summary>
		/// Uploads the file to sUri with a new WebClient, independently of the browser control's
		/// session.
		/// </summary>
		public void UploadFile(string sUri, string sFilePath)
		{
			WebClient wbc = new WebClient();
			wbc.UploadFile(sUri, sFilePath);
		}

		/// <summary>
		/// Downloads straight to sFilePath with a new WebClient, independently of the browser
		/// control's session.
		/// </summary>
		public void DownloadFile(string sUri, string sFilePath)
		{
			WebClient wbc = new WebClient();
			wbc.DownloadFile(sUri, sFilePath);
		}

		/// <summary>
		/// Registers the credentials for Basic authentication under sUri in a credential cache, so
		/// WebClient offers them when a request under that URI is challenged for Basic.
		/// </summary>
		public void DownloadFile(string sUri, string sFilePath, string sUsername, string sPassword)
		{
			WebClient wbc = new WebClient();
			NetworkCredential networkCredential = new NetworkCredential( sUsername, sPassword );
			CredentialCache credentialCache = new CredentialCache();
			credentialCache.Add( new Uri(sUri), "Basic", networkCredential );
			wbc.Credentials = credentialCache;
			wbc.DownloadFile(sUri, sFilePath);
		}

		/// <summary>
		/// Streams the response to disk with a ten-second request timeout, creating or overwriting
		/// sFilePath. The finally block closes the file and response even if reading throws.
		/// </summary>
		public void DownloadFileAlternate(string sUri, string sFilePath)
		{
			HttpWebRequest wbr;
			HttpWebResponse outResponse = null;
			FileStream fileStream = null;
			try
			{
				wbr = (HttpWebRequest) HttpWebRequest.Create(sUri);
				wbr.Timeout = 10000;
				wbr.AllowWriteStreamBuffering = false;
				outResponse = (HttpWebResponse) wbr.GetResponse();
				Stream stream = outResponse.GetResponseStream();
				fileStream = new FileStream(sFilePath,FileMode.Create);
				byte[]bytes = new byte[256];
				// Each Read returns at most 256 bytes and returns 0 only at the end of the stream,
				// so the loop copies every chunk; a 1000-byte body needs at least four reads.
				int nRead = stream.Read(bytes,0,bytes.Length);
				while (nRead>0)
				{
					fileStream.Write(bytes,0,nRead);
					nRead=stream.Read(bytes,0,bytes.Length);
				}
				stream.Close();
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
				}
				if (outResponse != null)
				{
					outResponse.Close();
				}
			}
		}

		/// <summary>
		/// Enumerates the shell windows, logging each title and URL, and returns true for the first
		/// whose LocationName contains sTitle, ignoring case.
		/// </summary>
		public bool LookForIeWindowByTitle(string sTitle)
		{			
            SHDocVw.ShellWindows shellWindows;
            string sWindowName;
            WriteCaptureLogMessage("Web Driver method LookForIeWindowByTitle() accessed", 0);
            shellWindows = new ShellWindows();
			foreach (InternetExplorer ieWindow in shellWindows)
			{
				WriteCaptureLogMessage("Found IE Window with Title '" + ieWindow.LocationName + "'", 0);
				WriteCaptureLogMessage("Found IE Window for URL '" + ieWindow.LocationURL + "'", 0);

				sWindowName = ieWindow.LocationName;
				if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
				{
					WriteCaptureLogMessage("Return IE Window Found", 0);
					return true;
				}
			}
			WriteCaptureLogMessage("Return IE Window Not Found", 0);
			WriteCaptureLogMessage("Web Driver method LookForIeWindowByTitle() complete", 0);
			return false;
		}

		/// <summary>
		/// Unlike LookForIeWindowByTitle, this does not stop at the first match: every match
		/// overwrites returnValue, so the last matching window in enumeration order is returned.
		/// Any exception during the enumeration is logged and makes the result null.
		/// </summary>
		public InternetExplorer GetIeBrowserInterfaceByTitle(string sTitle)
		{
            InternetExplorer returnValue = null;
            try
            {
                WriteCaptureLogMessage("Web Driver method GetIeBrowserInterfaceByTitle() accessed", 0);
                returnValue = null;
                SHDocVw.ShellWindows shellWindows;
                shellWindows = new ShellWindows();
                foreach (InternetExplorer ieWindow in shellWindows)
                {
                    string sWindowName = ieWindow.LocationName;
                    if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
                    {
                        returnValue = ieWindow;
                    }
                }
                WriteCaptureLogMessage("Web Driver method GetIeBrowserInterfaceByTitle() complete", 0);
            }
            catch (System.Exception excep)
            {
                WriteCaptureLogMessage("GetIeBrowserInterfaceByTitle() " + excep.Message, 0);
                returnValue = null;
            }
            return returnValue;
		}

        /// <summary>
        /// Wraps the first window whose title contains sTitle in a new IeDriver that shares this
        /// instance's capture writer. Returns null when no window matches.
        /// </summary>
        public IeDriver GetIeDriverObjectByTitle(string sTitle)
		{
			WriteCaptureLogMessage("Web Driver method GetIeDriverObjectByTitle() accessed", 0);
			SHDocVw.ShellWindows shellWindows;
			shellWindows = new ShellWindows();
			foreach (InternetExplorer ieWindow in shellWindows)
			{
				string sWindowName = ieWindow.LocationName;
				if (sWindowName.ToUpper().IndexOf(sTitle.ToUpper()) >= 0)
				{
					IeDriver result = new IeDriver(ieWindow,this.IedXmlCaptureWriter);
					WriteCaptureLogMessage("Web Driver method GetIeDriverObjectByTitle() complete", 0);
					return result;
				}
			}
			WriteCaptureLogMessage("Failed to get IeDriver object", 0);
			WriteCaptureLogMessage("Web Driver method GetIeDriverObjectByTitle() complete", 0);
			return null;
		}

		/// <summary>
		/// Keeps the first window whose document is an HTMLDocument and for which a temporary
		/// IeDriver's CheckPageForMessage returns true. The &amp;&amp; order skips the check once a
		/// window has been chosen and skips it for windows without an HTML document, but the loop
		/// still logs every window.
		/// </summary>
		public InternetExplorer GetIeBrowserInterfaceByMessage(string sMessage)
		{		
			InternetExplorer myIeInterface = null;
			WriteCaptureLogMessage("Web Driver method GetIeBrowserInterfaceByMessage() accessed", 0);
			SHDocVw.ShellWindows shellWindows;
			shellWindows = new ShellWindows();
			foreach (InternetExplorer ieWindow in shellWindows)
			{
				WriteCaptureLogMessage("Found IE Window with Title '" + ieWindow.LocationName + "'", 0);
				WriteCaptureLogMessage("Found IE Window for URL '" + ieWindow.LocationURL + "'", 0);
				if ((myIeInterface == null) && (ieWindow.Document is HTMLDocument) && new IeDriver(ieWindow, this.IedXmlCaptureWriter).CheckPageForMessage(sMessage))
				{
					myIeInterface = ieWindow;
				}
			}
			WriteCaptureLogMessage("Web Driver method GetIeBrowserInterfaceByMessage() complete", 0);
			return myIeInterface;
		}

		/// <summary>
		/// True when GetIeBrowserInterfaceByTitle found a window; its last-match rule decides which
		/// window is reported.
		/// </summary>
		public bool CheckForNewIeWindowByTitle(string sTitle)
		{		
			bool bResult = false;
			WriteCaptureLogMessage("Web Driver method CheckForNewIeWindowByTitle() accessed", 0);
			InternetExplorer ieWindow = GetIeBrowserInterfaceByTitle(sTitle);
			if (ieWindow != null)
			{
				WriteCaptureLogMessage("Obtained interface to IE session '" + ieWindow.LocationURL + "'", 0);
				bResult = true ;
			}
			WriteCaptureLogMessage("Web Driver method CheckForNewIeWindowByTitle() complete", 0);
			return bResult;
		}

		/// <summary>
		/// Quits the window that GetIeBrowserInterfaceByTitle returns, the last one whose title
		/// contains sTitle, so at most one window is closed per call.
		/// </summary>
		public bool CheckForAndCloseNewIeWindow(string sTitle)
		{		
			bool bResult = false;
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindow() accessed", 0);
			InternetExplorer ieWindow = GetIeBrowserInterfaceByTitle(sTitle);
			if (ieWindow != null)
			{
				WriteCaptureLogMessage("Obtained interface to IE session '" + ieWindow.LocationURL + "'", 0);
				ieWindow.Quit();
				bResult= true;
			}
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindow() complete", 0);
			return bResult;
		}

		/// <summary>
		/// Quits the first window whose page text contains sMessage, as chosen by
		/// GetIeBrowserInterfaceByMessage.
		/// </summary>
		public bool CheckForAndCloseNewIeWindowByMessage(string sMessage)
		{		
			bool bResult = false;
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindowByMessage() accessed", 0);
			InternetExplorer ieWindow = GetIeBrowserInterfaceByMessage(sMessage);
			if (ieWindow != null)
			{
				WriteCaptureLogMessage("Obtained interface to IE session '" + ieWindow.LocationURL + "'", 0);
				ieWindow.Quit();
				bResult= true;
			}
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindowByMessage() complete", 0);
			return bResult;
		}

		/// <summary>
		/// Closes the title-matched window only if one of its elements' innerText contains
		/// sMessage, ignoring case. The search stops at the first hit.
		/// </summary>
		public bool CheckForAndCloseNewIeWindowByTitleAndMessage(string sTitle, string sMessage)
		{		
			bool bResult = false;
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindowByTitleAndMessage() accessed", 0);
			InternetExplorer ieWindow = GetIeBrowserInterfaceByTitle(sTitle);
			if (ieWindow != null)
			{
				WriteCaptureLogMessage("Obtained interface to IE session '" + ieWindow.LocationURL + "'", 0);
                HTMLDocument doc = (HTMLDocument)ieWindow.Document;
                IHTMLElementCollection elements = doc.all;

				foreach (IHTMLElement ieElement in elements)
				{
					if (ieElement.innerText != null)
					{
						if (ieElement.innerText.ToUpper().IndexOf(sMessage.ToUpper()) >= 0)
						{
							WriteCaptureLogMessage("Found message '" + sMessage + "' in IE session window", 0);
							ieWindow.Quit();
							bResult = true;
							break;
						}
					}
				}
			}
			WriteCaptureLogMessage("Web Driver method CheckForAndCloseNewIeWindowByTitleAndMessage() complete", 0);
			return bResult;
		}

		/// <summary>
		/// Saves the matched window's body text to the file and then quits that window, so the file
		/// is written before the window goes away.
		/// </summary>
		public bool CreateTextFileFromNewIeWindow(string sTitle, string sFilePathName)
		{		
			bool bResult = false;
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromNewIeWindow() accessed", 0);
			InternetExplorer ieWindow = GetIeBrowserInterfaceByTitle(sTitle);
			if (ieWindow != null)
			{
				WriteCaptureLogMessage("Obtained interface to IE session '" + ieWindow.LocationURL + "'", 0);

                HTMLDocument doc = (HTMLDocument)ieWindow.Document;
				StreamWriter webStream = new StreamWriter(sFilePathName);
				webStream.Write(doc.body.innerText);
				webStream.Close();

				ieWindow.Quit();
				bResult = true;
			}
			WriteCaptureLogMessage("Web Driver method CreateTextFileFromNewIeWindow() complete", 0);
			return bResult;
		}

        // We now use the IHTMLDocument2 definition from Microsoft.mshtml 
        public IHTMLDocument2 GetIeDocumentFromHwnd(System.IntPtr hWnd)
        {
            // Gets the DOM of an Internet Explorer server window from its handle. It sends the
            // registered WM_HTML_GETOBJECT message with a 1000 ms timeout that aborts if the
            // window hangs, then converts a nonzero result through ObjectFromLresult using
            // IHTMLDocument2's interface id. A zero handle returns null without any call. A
            // failure, or no document, ends in the catch, which logs and returns null.
            try
            {
                System.UInt32 lMsg;
                System.UIntPtr lRes = System.UIntPtr.Zero;
                IHTMLDocument2 iDoc = null;
                if (hWnd != System.IntPtr.Zero)
                {
                    lMsg = NativeWin32.RegisterWindowMessage("WM_HTML_GETOBJECT");
                    NativeWin32.SendMessageTimeout(hWnd, lMsg, System.IntPtr.Zero, System.IntPtr.Zero, NativeWin32.SMTO_ABORTIFHUNG, 1000, out lRes);
                    // A zero lRes leaves iDoc null, and the next test turns that into a
                    // COMException so the catch logs it.
                    if (lRes != System.UIntPtr.Zero)
                    {
                        iDoc = (IHTMLDocument2)NativeWin32.ObjectFromLresult(lRes, typeof(IHTMLDocument2).GUID, System.IntPtr.Zero);    // return a pointer to the DOM
                    }
                    if (iDoc == null)
                    {
                        throw new System.Runtime.InteropServices.COMException("Unable to cast an object of type IHTMLDocument");
                    }
                }
                return iDoc;
            }
            catch (System.Exception excep)
            {
                WriteCaptureLogMessage("GetIeDocumentFromHwnd() " + excep.Message, 0);
                return null;
            }
        }

        /// <summary>
        /// Returns null when the handle yields no document; otherwise it returns the body's
        /// innerHTML.
        /// </summary>
        public string GetInnerHtmlFromHwnd(System.IntPtr hWnd)
        {
            IHTMLDocument2 iDoc = GetIeDocumentFromHwnd(hWnd);
            return (iDoc == null) ? null : iDoc.body.innerHTML;
        }

        /// <summary>
        /// Clicks whichever element has focus in that window's document, and does nothing when no
        /// document was obtained.
        /// </summary>
        public void ClickActiveElementFromHwnd(System.IntPtr hWnd)
        {
            IHTMLDocument2 iDoc = GetIeDocumentFromHwnd(hWnd);
            if (iDoc != null)
            {
                iDoc.activeElement.click();
            }
        }

        /// <summary>
        /// Clicks every INPUT whose value or outerHTML contains sInputElementValue, ignoring case.
        /// The continue after a value match keeps an input from being clicked twice, since its
        /// value attribute is usually part of its markup as well.
        /// </summary>
        public void ClickInputElementFromHwnd(System.IntPtr hWnd, string sInputElementValue)
        {
            IHTMLDocument2 iDoc = GetIeDocumentFromHwnd(hWnd);
            if (iDoc == null)
            {
                return;
            }

            IHTMLElementCollection elements = iDoc.all;
            foreach (IHTMLElement ieElement in elements)
            {
                if (ieElement != null)
                {
                    if (ieElement.tagName.Equals("INPUT"))
                    {
                        IHTMLInputElement inputElement = ieElement as IHTMLInputElement;
                        if (inputElement.value.ToUpper().IndexOf(sInputElementValue.ToUpper()) >= 0)
                        {
                            ieElement.click();
                            continue;
                        }

                        string showString = ieElement.outerHTML;
                        if (showString.ToUpper().IndexOf(sInputElementValue.ToUpper()) >= 0)
                        {
                            ieElement.click();
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Converts any failure while reading the control's DOM into a plain Exception with a fixed
        /// message. The command methods below catch it together with errors from Exec.
        /// </summary>
        private mshtml.HTMLDocument GetDocument()
        {
            try
            {
                return (mshtml.HTMLDocument)this.webMain.Document.DomDocument;
            }
            catch
            {
                throw new Exception("Cannot retrieve the document from the WebBrowser control");
            }
        }
 
        /// <summary>
        /// Casts the DOM document to IOleCommandTarget and runs the ViewSource command of cmdGuid
        /// with execution option 1. Failures are logged rather than thrown.
        /// </summary>
        public void ViewSource()
        {
            IOleCommandTarget cmdt;
            object obj = new object();
            try
            {
                cmdt = (IOleCommandTarget)GetDocument();
                cmdt.Exec(ref cmdGuid, (uint)MiscCommandTarget.ViewSource,
                    (uint)1, ref obj, ref obj);
            }
            catch (Exception excep)
            {
                WriteCaptureLogMessage("ViewSource() " + excep.Message, 0);
            }
        }
 
        // Show the Find dialog box. 
        public void Find()
        {
            // Same Exec route as ViewSource, using the Find command and execution option 1; errors
            // are logged.
            IOleCommandTarget cmdt;
            object obj = new object();
            try
            {
                cmdt = (IOleCommandTarget)GetDocument();
                cmdt.Exec(ref cmdGuid, (uint)MiscCommandTarget.Find,
                    (uint)1, ref obj, ref obj);
            }
            catch (Exception excep)
            {
                WriteCaptureLogMessage("Find() " + excep.Message, 0);
            }
        }
 
        // Open the Internet properties dialog box. 
        public void InternetOptions()
        {
            // Runs the Options command with execution option 0. Unlike the other two commands, any
            // exception is swallowed without a log entry.
            IOleCommandTarget cmdt;
            object obj = new object();
            try
            {
                cmdt = (IOleCommandTarget)GetDocument();
                cmdt.Exec(ref cmdGuid, (uint)MiscCommandTarget.Options,
                    (uint)0, ref obj, ref obj);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Expects input of the form length, colon, Base64. The decimal prefix before the first
        /// colon sets how many decoded bytes are read, and BinaryFormatter deserializes them. For
        /// example, '12:' followed by 16 Base64 characters decodes to 12 bytes, all of which are
        /// read. A missing colon makes Substring throw, and a length larger than the decoded data
        /// makes the MemoryStream constructor throw.
        /// </summary>
        public static object DeserializeBase64(string sString)
        {   // the serialized string has length data prepended to it so parse out the length
            int colonIndex = sString.IndexOf(':');
            int length = Convert.ToInt32(sString.Substring(0, colonIndex));

            // create the bytes for the deserialization
            byte[] b = Convert.FromBase64String(sString.Substring(colonIndex + 1));
            MemoryStream ms = new MemoryStream(b, 0, length);            

            BinaryFormatter sf = new BinaryFormatter();
            return sf.Deserialize(ms);
        }

        // Data holder for file information read from a table
        public class DownloadFileData
        {
            /// <summary>
            /// Holds one table row's fields as filled by
            /// GetFileNamesAndLinksFromMultiTableInFrameList. Each property is a plain get and set
            /// with no validation, and fields that are never set stay null.
            /// </summary>
            private string sFileSubject;
            private string sFileName;
            private string sFileSummary;
            private string sFileDate;
            private string sFileViewLink;
            private string sFileDownloadLink;
            private string sFileDeleteLink;

            public string FileSubject
            {
                get
                {
                    return(this.sFileSubject);
                }
                set
                {
                    this.sFileSubject=value;
                }
            }
            public string FileName
            {
                get
                {
                    return(this.sFileName);
                }
                set
                {
                    this.sFileName=value;
                }
            }
            public string FileSummary
            {
                get
                {
                    return(this.sFileSummary);
                }
                set
                {
                    this.sFileSummary=value;
                }
            }
            public string FileDate
            {
                get
                {
                    return(this.sFileDate);
                }
                set
                {
                    this.sFileDate=value;
                }
            }
            public string FileViewLink
            {
                get
                {
                    return(this.sFileViewLink);
                }
                set
                {
                    this.sFileViewLink=value;
                }
            }
            public string FileDownloadLink
            {
                get
                {
                    return(this.sFileDownloadLink);
                }
                set
                {
                    this.sFileDownloadLink=value;
                }
            }
            public string FileDeleteLink
            {
                get
                {
                    return(this.sFileDeleteLink);
                }
                set
                {
                    this.sFileDeleteLink=value;
                }
            }
        }
    }
}
