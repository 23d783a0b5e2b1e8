/*
 * Covers IeDriver calls that go beyond page elements: running script in the page or a frame, and
 * browser commands. It also covers opening and finding a second window by title, saving the page,
 * and the Base64 deserializer. Uploads and downloads go to the test server directly, with no page
 * open. Page tests reuse FORM_PAGE under the title Script form. Transfer tests read the server's
 * record of the last request for each path from htLastRequests.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>IeDriver runs scripts and commands, opens windows, saves pages, uploads and downloads files.</summary>
    public class IeDriverScriptTests
    {
        private readonly PageServer server = PageServer.Shared;

        private IeDriver OpenForm()
        {
            return server.Open("scriptform.html", "Script form", IeDriverPageTests.FORM_PAGE);
        }

        /// <summary>
        /// Writes the value with BinaryFormatter and returns the stream length, a colon, then the
        /// Base64 of the bytes: the form DeserializeBase64 is given.
        /// </summary>
        private static string SerializeBase64(object objValue)
        {
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, objValue);
            return ms.Length + ":" + Convert.ToBase64String(ms.ToArray());
        }

        [Fact]
        public void ScriptsChangeThePageAndSubmitItsForm()
        {
            IeDriver ieDriver = OpenForm();
            // Both script calls act in the page. The second submits the form, and the expected
            // body carries the note's space as %20.
            ieDriver.ExecuteJavaScript("document.all.item('qty', 0).value = '9';", true);
            Assert.Equal("9", ieDriver.GetEditBoxValue("qty"));
            ieDriver.ExecuteJavaScript2("document.all.item('note', 0).value = 'by script'; document.all.item('order', 0).submit();", true);
            Assert.Equal("Answer", ieDriver.GetLocationName());
            Assert.True(ieDriver.CheckPageForMessage("qty=9&note=by%20script"));
        }

        [Fact]
        public void ScriptsRunInAFrame()
        {
            // The frameset and the form page are written separately, and a fresh driver opens the
            // frameset. The script therefore runs in frame main, whose answer shows there while
            // the top title stays Script frames.
            File.WriteAllText(server.TempFile("scriptframes.html"), "<html><head><title>Script frames</title></head><frameset rows=\"100%\"><frame name=\"main\" src=\"scriptform.html\"></frameset></html>");
            server.WritePage("scriptform.html", "Script form", IeDriverPageTests.FORM_PAGE);
            IeDriver ieDriver = new IeDriver();
            ieDriver.NavigateToUrl(server.sBaseUrl + "scriptframes.html", true);
            ieDriver.ExecuteJavaScriptInFrame("main", "document.all.item('qty', 0).value = '7'; document.all.item('order', 0).submit();", true);
            Assert.True(ieDriver.CheckFrameForMessage("main", "POST /answer qty=7"));
            Assert.Equal("Script frames", ieDriver.GetLocationName());
        }

        [Fact]
        public void ExecuteCommandRefreshesThePage()
        {
            IeDriver ieDriver = OpenForm();
            ieDriver.SetEditBoxValue("qty", "8");
            // Print is expected to leave the page as it is, keeping the typed 8. Refresh reloads
            // it, so qty returns to its value attribute 1.
            ieDriver.ExecuteCommand("Print", false);
            Assert.Equal("8", ieDriver.GetEditBoxValue("qty"));
            ieDriver.ExecuteCommand("Refresh", true);
            Assert.Equal("1", ieDriver.GetEditBoxValue("qty"));
        }

        [Fact]
        public void OpenUrlOpensANewWindowFoundByItsTitle()
        {
            // A Guid in the title keeps the lookup from matching any other window left open.
            string sTitle = "Opened " + Guid.NewGuid();
            server.WritePage("opened.html", sTitle, "<p>Opened page</p>");
            IeDriver ieDriver = OpenForm();
            // The current window stays on Script form. The relative name opens, resolved against
            // the current page, in a second window found by its title.
            ieDriver.OpenUrl("opened.html", true);
            Assert.Equal("Script form", ieDriver.GetLocationName());
            Assert.True(ieDriver.LookForIeWindowByTitle(sTitle));
            Assert.Equal(server.sBaseUrl + "opened.html", ieDriver.GetIeBrowserInterfaceByTitle(sTitle).LocationURL);
            Assert.True(ieDriver.CheckForAndCloseNewIeWindow(sTitle));
        }

        [Fact]
        public void SaveFileAsWritesThePageToThePath()
        {
            string sPath = server.TempFile("saved.html");
            IeDriver ieDriver = OpenForm();
            ieDriver.SaveFileAs(sPath);
            Assert.Contains("<legend>Order details</legend>", File.ReadAllText(sPath));
            Assert.Equal(42, IeDriver.DeserializeBase64(SerializeBase64(42)));
            // The boxed int round-trips, while an ArrayList holding a path is expected to be
            // refused with SerializationException.
            Assert.Throws<SerializationException>(() => IeDriver.DeserializeBase64(SerializeBase64(new ArrayList { sPath })));
        }

        [Fact]
        public void FilesAreUploadedAndDownloaded()
        {
            // The secure folder is written beside the plain file. Fetching it without credentials
            // is expected to throw WebException.
            string sFile = server.TempFile("report.txt");
            File.WriteAllText(sFile, "report contents");
            Directory.CreateDirectory(server.TempFile("secure"));
            File.WriteAllText(server.TempFile("secure/report.txt"), "secure contents");
            string sCopy = server.TempFile("copy.txt");
            IeDriver ieDriver = new IeDriver();
            // The upload is checked through the server's last request to /upload, which must carry
            // the file's contents.
            ieDriver.UploadFile(server.sBaseUrl + "upload", sFile);
            Assert.Contains("report contents", server.htLastRequests["/upload"]);
            ieDriver.DownloadFile(server.sBaseUrl + "report.txt", sCopy);
            Assert.Equal("report contents", File.ReadAllText(sCopy));
            Assert.Throws<WebException>(() => ieDriver.DownloadFile(server.sBaseUrl + "secure/report.txt", sCopy));
            ieDriver.DownloadFile(server.sBaseUrl + "secure/report.txt", sCopy, "ann", "secret");
            Assert.Equal("secure contents", File.ReadAllText(sCopy));
            // The recorded secure request must end with Basic credentials, built from the Base64
            // of the user and password joined by a colon, in square brackets.
            Assert.EndsWith("[Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("ann:secret")) + "]", server.htLastRequests["/secure/report.txt"]);
            ieDriver.DownloadFileAlternate(server.sBaseUrl + "report.txt", sCopy);
            Assert.Equal("report contents", File.ReadAllText(sCopy));
            // The alternate download takes no credentials here, so the secure path must fail with
            // it too.
            Assert.Throws<WebException>(() => ieDriver.DownloadFileAlternate(server.sBaseUrl + "secure/report.txt", sCopy));
            // The loop runs exactly as many times as the default connection limit. That is enough
            // to use up every connection if each failed download kept its own.
            for (int i = 0; i < ServicePointManager.DefaultConnectionLimit; i++)
            {
                // each failed download must give its connection to the server back, or the next one waits for it
                Assert.Throws<DirectoryNotFoundException>(() => ieDriver.DownloadFileAlternate(server.sBaseUrl + "report.txt", server.TempFile("missing/copy.txt")));
            }
            ieDriver.DownloadFileAlternate(server.sBaseUrl + "report.txt", sCopy);
            Assert.Equal("report contents", File.ReadAllText(sCopy));
        }
    }
}
