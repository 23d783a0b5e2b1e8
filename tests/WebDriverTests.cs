/*
 * Exercises WebDriver and WebDriverEx, which are built around a Windows Forms WebBrowser, together
 * with their IE-window helpers. Each driver's browser control is put into a shown Form and the
 * message loop is pumped once before the driver is used. Pages come from the shared PageServer as
 * file: URLs or over HTTP, and the WebDriver log is read back from a StringWriter passed to the
 * constructor. The IE-window tests open real IeDriver windows and drive them through the
 * WebDriver's lookup, close and click methods.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using System.Xml;
using mshtml;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>WebDriver and WebDriverEx on a real Windows Forms WebBrowser in a Form, under Mono with the
    /// renderer stand-in (MONO_BROWSER_ENGINE=webkit) and an X server (Xvfb).</summary>
    public class WebDriverTests
    {
        /// <summary>
        /// These pages carry a 'web' prefix in their file names to stay apart from the IeDriver
        /// tests' pages in the same shared folder.
        /// </summary>
        private readonly PageServer server = PageServer.Shared;

        /// <summary>
        /// Adds the driver's WebBrowser to a new Form, shows it and runs DoEvents once, then
        /// returns the same driver for use inline; being generic, it lets WebDriverEx keep its own
        /// type.
        /// </summary>
        private static T Show<T>(T webDriver) where T : WebDriver
        {
            Form form = new Form();
            form.Controls.Add(webDriver.GetWebBrowser());
            form.Show();
            Application.DoEvents();
            return webDriver;
        }

        private WebDriver OpenWebDriver(StringWriter swLog)
        {
            // The XmlTextWriter over swLog receives the driver's log, which tests then search as
            // text.
            return Show(new WebDriver(new WebBrowser(), new XmlTextWriter(swLog)));
        }

        [Fact]
        public void NavigateToUrlLoadsThePageAndItsLocation()
        {
            StringWriter swLog = new StringWriter();
            WebDriver webDriver = OpenWebDriver(swLog);
            string sUrl = server.sBaseUrl + "webpage.html";
            // The file is written before navigation and requested over HTTP, so the location
            // equals the built URL exactly.
            server.WritePage("webpage.html", "Web page", "text");
            Assert.True(webDriver.NavigateToUrl(sUrl));
            Assert.True(webDriver.WaitForPage());
            Assert.Equal(sUrl, webDriver.GetLocationUrl());
            Assert.Equal("Web page", webDriver.GetLocationName());
            Assert.Contains("Web Driver method NavigateToUrl() complete", swLog.ToString());
        }

        [Fact]
        public void WebDriverExGoesBackForwardRefreshesAndStops()
        {
            string sFirst = server.WritePage("webfirst.html", "Web first", "one");
            string sSecond = server.WritePage("websecond.html", "Web second", "two");
            WebDriverEx webDriverEx = Show(new WebDriverEx());
            // WebDriverEx's navigation calls return nothing here, so each step is checked through
            // the location.
            webDriverEx.NavigateToUrl(sFirst);
            webDriverEx.NavigateToUrl(sSecond);
            webDriverEx.GoBack();
            Assert.Equal(sFirst, webDriverEx.GetLocationUrl());
            webDriverEx.GoForward();
            Assert.Equal("Web second", webDriverEx.GetLocationName());
            // The new title shows only after a real reload; CheckAndWaitForPageRefresh waits for
            // that reload before the title is read.
            server.WritePage("websecond.html", "Web second again", "two");
            webDriverEx.Refresh();
            Assert.True(webDriverEx.CheckAndWaitForPageRefresh(1));
            Assert.Equal("Web second again", webDriverEx.GetLocationName());
            webDriverEx.Stop();
            Assert.Equal(sSecond, webDriverEx.GetLocationUrl());
        }

        [Fact]
        public void WaitsEndWhenThePageIsLoadedAndTimeOutWhenNoneIs()
        {
            WebDriver webDriver = OpenWebDriver(new StringWriter());
            // With no page loaded the wait returns false, the timeout case; once a page has loaded
            // it returns true.
            Assert.False(webDriver.CheckAndWaitForPageRefresh(1));
            webDriver.NavigateToUrl(server.WritePage("webwait.html", "Web wait", "text"));
            webDriver.WaitForPageLoad();
            Assert.True(webDriver.WaitForPage());
            Assert.True(webDriver.CheckAndWaitForPageRefresh(1));
        }

        [Fact]
        public void IeWindowsAreFoundAndDriven()
        {
            string sTitle = "Web window " + Guid.NewGuid();
            WebDriver webDriver = OpenWebDriver(new StringWriter());
            Assert.False(webDriver.LookForIeWindowByTitle(sTitle));
            Assert.Null(webDriver.GetIeDriverObjectByTitle(sTitle));
            // The returned IeDriver is dropped; its window is reached again by title.
            PageServer.OpenInNewIeDriver(server.WritePage("webwindow.html", sTitle, "<a href=\"webfirst.html\">First</a>"));
            Assert.True(webDriver.LookForIeWindowByTitle(sTitle));
            IeDriver ieDriver = webDriver.GetIeDriverObjectByTitle(sTitle);
            Assert.Equal(sTitle, ieDriver.GetLocationName());
            // No link matches 'Second', so nothing is clicked; lowercase 'first' matches the link
            // 'First', and the IE window moves to webfirst.html.
            Assert.False(webDriver.ClickLinkInDocument2("Second", (IHTMLDocument2)webDriver.GetIeBrowserInterfaceByTitle(sTitle).Document));
            Assert.True(webDriver.ClickLinkInDocument2("first", (IHTMLDocument2)webDriver.GetIeBrowserInterfaceByTitle(sTitle).Document));
            Assert.EndsWith("/webfirst.html", ieDriver.GetLocationUrl());
            ieDriver.Quit();
        }

        [Fact]
        public void NewIeWindowIsClosedByTheMessageItShowsAndOnlyThatOne()
        {
            string sId = Guid.NewGuid().ToString();
            WebDriver webDriver = OpenWebDriver(new StringWriter());
            // ieOther navigates only after the first search, so the accepted page does not exist
            // yet when 'lost' is searched.
            IeDriver ieOther = new IeDriver();
            PageServer.OpenInNewIeDriver(server.WritePage("webrejected.html", "Web rejected " + sId, "<p>Upload " + sId + " rejected</p>"));
            Assert.False(webDriver.CheckForAndCloseNewIeWindowByMessage("Upload " + sId + " lost"));
            ieOther.NavigateToUrl(server.WritePage("webaccepted.html", "Web accepted " + sId, "<p>Upload " + sId + " accepted</p>"), true);
            Assert.True(webDriver.LookForIeWindowByTitle("Web rejected " + sId));
            // The case-changed message matches only the rejected page, which closes while the
            // accepted window stays open.
            Assert.True(webDriver.CheckForAndCloseNewIeWindowByMessage("upload " + sId.ToUpper() + " REJECTED"));
            Assert.False(webDriver.LookForIeWindowByTitle("Web rejected " + sId));
            Assert.True(webDriver.LookForIeWindowByTitle("Web accepted " + sId));
            ieOther.Quit();
        }

        [Fact]
        public void HwndJobsWithNoDocumentLogTheFailureAndDoNothing()
        {
            StringWriter swLog = new StringWriter();
            WebDriver webDriver = OpenWebDriver(swLog);
            // Handles 1 and zero give no document, so these calls return null or do nothing and
            // log the failure of GetIeDocumentFromHwnd.
            Assert.Null(webDriver.GetInnerHtmlFromHwnd(new IntPtr(1)));
            webDriver.ClickActiveElementFromHwnd(IntPtr.Zero);
            webDriver.ClickInputElementFromHwnd(IntPtr.Zero, "OK");
            Assert.Contains("GetIeDocumentFromHwnd() ", swLog.ToString());
        }

        [Fact]
        public void DownloadFileCopiesTheServedFile()
        {
            // PageServer answers a request with this file because it exists in the root folder.
            File.WriteAllText(server.TempFile("webreport.txt"), "web report");
            WebDriver webDriver = OpenWebDriver(new StringWriter());
            webDriver.DownloadFile(server.sBaseUrl + "webreport.txt", server.TempFile("webcopy.txt"));
            Assert.Equal("web report", File.ReadAllText(server.TempFile("webcopy.txt")));
            // The alternate download fails once for each connection ServicePointManager allows per
            // host, each time into a folder that does not exist; the call after the loop is still
            // expected to succeed, which it could not if every failed call kept one of those
            // connections open.
            for (int i = 0; i < ServicePointManager.DefaultConnectionLimit; i++)
            {
                Assert.Throws<DirectoryNotFoundException>(() => webDriver.DownloadFileAlternate(server.sBaseUrl + "webreport.txt", server.TempFile("missing/webcopy.txt")));
            }
            webDriver.DownloadFileAlternate(server.sBaseUrl + "webreport.txt", server.TempFile("webcopy.txt"));
            Assert.Equal("web report", File.ReadAllText(server.TempFile("webcopy.txt")));
        }
    }
}
