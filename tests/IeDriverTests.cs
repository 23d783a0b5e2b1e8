/*
 * Exercises IeDriver against pages that PageServer writes to its temporary folder, loaded as file:
 * URLs or over HTTP on loopback. Most tests open a page through PageServer.OpenInNewIeDriver,
 * which already asserts that NavigateToUrl returned true, and then check the window, history,
 * waits, page text and window search. Logging tests attach an XmlTextWriter over a StringWriter
 * with InitializeCaptureLog and search the captured text. Windows opened by one IeDriver are found
 * by another, so titles and messages carry a new Guid to keep tests from matching each other's
 * windows.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>IeDriver on the Internet Explorer stand-in: the window, navigation, page text and IE windows.</summary>
    public class IeDriverTests
    {
        /// <summary>
        /// Every test shares this one server and its root folder, so WritePage overwrites a file of
        /// the same name, as the tests below do on purpose to change a page between loads.
        /// </summary>
        private readonly PageServer server = PageServer.Shared;

        [Fact]
        public void CaptureLogRecordsEachMethodStartAndEnd()
        {
            StringWriter swLog = new StringWriter();
            IeDriver ieDriver = new IeDriver();
            // The log is attached before NavigateToUrl so that the accessed, location and complete
            // entries of that call are captured.
            ieDriver.InitializeCaptureLog(new XmlTextWriter(swLog));
            ieDriver.NavigateToUrl(server.WritePage("log.html", "Log", "text"), true);
            Assert.Contains("<IedMessage>", swLog.ToString());
            Assert.Contains("IE Driver method NavigateToUrl() accessed", swLog.ToString());
            // The entry between start and end reports the title read after loading, 'Log' as
            // written by WritePage.
            Assert.Contains("Current location name is 'Log'", swLog.ToString());
            Assert.Contains("IE Driver method NavigateToUrl() complete", swLog.ToString());
        }

        [Fact]
        public void WindowIsShownHasItsOwnHandleAndLeavesShellWindowsOnQuit()
        {
            // The Guid keeps the final search from matching a window of the same name left by
            // another test.
            string sTitle = "Shown " + Guid.NewGuid();
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(server.WritePage("shown.html", sTitle, "text"));
            IeDriver ieOther = new IeDriver();
            ieDriver.MakeVisible(true);
            Assert.True(ieDriver.GetIeBrowserInterfaceByTitle(sTitle).Visible);
            Assert.NotEqual(0, ieDriver.GetIeHandle());
            // A second driver that never navigated still has a handle, and it differs from the
            // first, so each IeDriver has its own window.
            Assert.NotEqual(ieOther.GetIeHandle(), ieDriver.GetIeHandle());
            ieDriver.Quit();
            ieOther.Quit();
            // After both Quit calls no window with the title is found, even through a driver that
            // has itself quit.
            Assert.False(ieOther.LookForIeWindowByTitle(sTitle));
        }

        [Fact]
        public void NavigateToUrlLoadsFileAndHttpPagesAndFailsOnAPageThatCannotBeLoaded()
        {
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(server.WritePage("nav.html", "Navigated", "text"));
            Assert.Equal("Navigated", ieDriver.GetLocationName());
            Assert.EndsWith("/nav.html", ieDriver.GetLocationUrl());
            // The same file is now loaded over HTTP, and the location equals the server URL
            // exactly.
            ieDriver.NavigateToUrl(server.sBaseUrl + "nav.html");
            Assert.Equal(server.sBaseUrl + "nav.html", ieDriver.GetLocationUrl());
            Assert.Equal("Navigated", ieDriver.GetLocationName());
            // missing.html is never written, so NavigateToUrl returns false and the browser ends
            // on a res: error page, which GetLocationUrl reports.
            Assert.False(ieDriver.NavigateToUrl(new Uri(server.TempFile("missing.html")).AbsoluteUri, true));
            Assert.StartsWith("res:", ieDriver.GetLocationUrl());
        }

        [Fact]
        public void BackForwardRefreshAndStopWorkTheHistory()
        {
            string sFirst = server.WritePage("first.html", "First", "one");
            string sSecond = server.WritePage("second.html", "Second", "two");
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(sFirst);
            // History now holds first.html then second.html; GoBack and GoForward each return true
            // when they move one step.
            ieDriver.NavigateToUrl(sSecond, true);
            Assert.True(ieDriver.GoBack(true));
            Assert.Equal(sFirst, ieDriver.GetLocationUrl());
            Assert.True(ieDriver.GoForward(true));
            Assert.Equal("Second", ieDriver.GetLocationName());
            // Rewriting the file with a new title tells a real reload apart from a kept copy: only
            // a reload shows 'Second again'.
            server.WritePage("second.html", "Second again", "two");
            Assert.True(ieDriver.Refresh(true));
            Assert.Equal("Second again", ieDriver.GetLocationName());
            // Stop on a page that has finished loading leaves the location unchanged.
            ieDriver.Stop();
            Assert.Equal(sSecond, ieDriver.GetLocationUrl());
        }

        [Fact]
        public void WaitsEndWhenThePageIsLoadedAndTimeOutWhenNoneIs()
        {
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(server.WritePage("wait.html", "Wait", "text"));
            Assert.True(ieDriver.WaitForPage());
            ieDriver.WaitForPageLoad();
            // True for a driver with a loaded page; a new IeDriver that never navigated gives
            // false, which is the timeout case.
            Assert.True(ieDriver.CheckAndWaitForPageRefresh(1));
            Assert.False(new IeDriver().CheckAndWaitForPageRefresh(1));
        }

        [Fact]
        public void PageTextIsReadFoundAndWrittenToFiles()
        {
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(server.WritePage("text.html", "Text",
                "<h1>Report</h1><p>Total count: <b>42</b></p><table><tr><td>Owner <b>Ann</b></td></tr></table><p>Error 17 happened</p>"));
            // The paragraph containing 'Total' has bold text 42, and the table cell containing
            // 'Owner' has bold text Ann.
            Assert.Equal("42", ieDriver.GetBoldTextContentsInParagraph("Total"));
            Assert.Equal("Ann", ieDriver.GetBoldTextContentsInTableData("Owner"));
            // When no paragraph contains the text, the result is an empty string, not null.
            Assert.Equal("", ieDriver.GetBoldTextContentsInParagraph("Nowhere"));
            // 'total COUNT' matches 'Total count', so the message search ignores case.
            Assert.True(ieDriver.CheckPageForMessage("total COUNT"));
            Assert.False(ieDriver.CheckPageForMessage("absent"));
            Assert.True(ieDriver.CheckPageForError("Error 17"));
            Assert.False(ieDriver.CheckPageForError("Error 18"));
            string sText = server.TempFile("text.txt");
            ieDriver.CreateTextFileFromDocument(sText);
            // The h1 and the first paragraph come out as separate lines joined by CRLF.
            Assert.StartsWith("Report\r\nTotal count: 42", File.ReadAllText(sText));
            // The trimmed text starts just after the marker 'Owner', hence the leading space
            // before Ann; with a marker that is absent, as next, the whole text is written.
            ieDriver.CreateTextFileFromDocumentTrimed(sText, "Owner");
            Assert.StartsWith(" Ann", File.ReadAllText(sText));
            ieDriver.CreateTextFileFromDocumentTrimed(sText, "Absent");
            Assert.StartsWith("Report\r\nTotal count: 42", File.ReadAllText(sText));
            // The HTML file starts with the body's inner markup, without the html and head
            // wrappers that WritePage added.
            ieDriver.CreateHtmlFileFromDocument(sText);
            Assert.StartsWith("<h1>Report</h1><p>Total count: <b>42</b></p>", File.ReadAllText(sText));
        }

        [Fact]
        public void JobsThatNeedWindowsOrIeComLogTheirFailure()
        {
            StringWriter swLog = new StringWriter();
            IeDriver ieDriver = PageServer.OpenInNewIeDriver(server.WritePage("com.html", "Com", "text"));
            ieDriver.InitializeCaptureLog(new XmlTextWriter(swLog));
            // Neither a zero handle nor the driver's own top-level handle yields a document, so
            // these return null and leave log entries named after the method.
            Assert.Null(ieDriver.GetIeDocumentFromHwnd(IntPtr.Zero));
            Assert.Null(ieDriver.GetIeDocumentFromHwnd(new IntPtr(ieDriver.GetIeHandle())));
            Assert.Null(ieDriver.GetInnerHtmlFromHwnd(new IntPtr(ieDriver.GetIeHandle())));
            // The clicks, ViewSource and Find return nothing; the test requires only that they
            // complete and that the failures of ViewSource and Find are logged.
            ieDriver.ClickActiveElementFromHwnd(IntPtr.Zero);
            ieDriver.ClickInputElementFromHwnd(IntPtr.Zero, "OK");
            ieDriver.ViewSource();
            ieDriver.Find();
            Assert.Contains("GetIeDocumentFromHwnd() ", swLog.ToString());
            Assert.Contains("ViewSource() ", swLog.ToString());
            Assert.Contains("Find() ", swLog.ToString());
        }

        [Fact]
        public void IeWindowsAreFoundByTitleReadAndClosed()
        {
            string sTitle = "Window " + Guid.NewGuid();
            IeDriver ieDriver = new IeDriver();
            // Before the page opens, the search is false and GetIeDriverObjectByTitle returns null
            // rather than throwing.
            Assert.False(ieDriver.LookForIeWindowByTitle(sTitle));
            Assert.Null(ieDriver.GetIeDriverObjectByTitle(sTitle));
            // The opening driver is dropped; its window stays open and is reached by title from
            // the other driver.
            PageServer.OpenInNewIeDriver(server.WritePage("window.html", sTitle, "<p>Notice: saved</p>"));
            // The upper-cased title still matches, so title comparison ignores case.
            Assert.True(ieDriver.LookForIeWindowByTitle(sTitle.ToUpper()));
            Assert.Equal(sTitle, ieDriver.GetIeBrowserInterfaceByTitle(sTitle).LocationName);
            Assert.Equal(sTitle, ieDriver.GetIeDriverObjectByTitle(sTitle).GetLocationName());
            Assert.True(ieDriver.CheckForNewIeWindowByTitle(sTitle));
            // A message not on the page leaves the window open and returns false; 'saved' matches
            // and closes it, after which the title is no longer found.
            Assert.False(ieDriver.CheckForAndCloseNewIeWindowByTitleAndMessage(sTitle, "absent"));
            Assert.True(ieDriver.CheckForAndCloseNewIeWindowByTitleAndMessage(sTitle, "saved"));
            Assert.False(ieDriver.CheckForNewIeWindowByTitle(sTitle));
            // window.html is rewritten and opened again to give the next closing method a fresh
            // window with the same title.
            PageServer.OpenInNewIeDriver(server.WritePage("window.html", sTitle, "<p>Notice: saved</p>"));
            Assert.True(ieDriver.CheckForAndCloseNewIeWindow(sTitle));
            // The first call closed the window, so the second finds none.
            Assert.False(ieDriver.CheckForAndCloseNewIeWindow(sTitle));
            PageServer.OpenInNewIeDriver(server.WritePage("window.html", sTitle, "<p>Notice: saved</p>"));
            string sText = server.TempFile("window.txt");
            // Only the page text 'Notice: saved' is written, and the window is closed, as the last
            // search shows.
            Assert.True(ieDriver.CreateTextFileFromNewIeWindow(sTitle, sText));
            Assert.Equal("Notice: saved", File.ReadAllText(sText));
            Assert.False(ieDriver.LookForIeWindowByTitle(sTitle));
        }

        [Fact]
        public void NewIeWindowIsClosedByTheMessageItShowsAndOnlyThatOne()
        {
            // One Guid ties both titles and messages, so the message search cannot hit pages of
            // other tests.
            string sId = Guid.NewGuid().ToString();
            IeDriver ieDriver = new IeDriver();
            PageServer.OpenInNewIeDriver(server.WritePage("rejected.html", "Rejected " + sId, "<p>Upload " + sId + " rejected</p>"));
            IeDriver ieOther = PageServer.OpenInNewIeDriver(server.WritePage("accepted.html", "Accepted " + sId, "<p>Upload " + sId + " accepted</p>"));
            // A message that neither page shows closes nothing, and the rejected window stays
            // open.
            Assert.False(ieDriver.CheckForAndCloseNewIeWindowByMessage("Upload " + sId + " lost"));
            Assert.True(ieDriver.LookForIeWindowByTitle("Rejected " + sId));
            // The case-changed message still matches the rejected page; only that window closes,
            // and the accepted one stays.
            Assert.True(ieDriver.CheckForAndCloseNewIeWindowByMessage("upload " + sId.ToUpper() + " REJECTED"));
            Assert.False(ieDriver.LookForIeWindowByTitle("Rejected " + sId));
            Assert.True(ieDriver.LookForIeWindowByTitle("Accepted " + sId));
            ieOther.Quit();
            ieDriver.Quit();
        }
    }
}
