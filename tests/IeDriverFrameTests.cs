/*
 * Exercises IeDriver's frame-aware calls against pages wrapped in a generated frameset. OpenFrames
 * writes three files: the page under test, a nest page holding it in an inline frame named inner,
 * and a top page titled Frames. The top page shows the test page in frame main beside frame nest,
 * and a new driver is opened on it. Each test acts either by the frame name main or by the frame
 * list nest then inner. It then checks the answer inside the frame while the top window keeps its
 * title. The form, anchor, range and multi-table pages are borrowed from the page and file-list
 * tests.
 */
using System.Collections;
using System.IO;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>IeDriver works pages inside frames: "main" is a frame of a frameset, "nest" then "inner" the
    /// frame list that reaches the same page through a frame and an inline frame.</summary>
    public class IeDriverFrameTests
    {
        /// <summary>
        /// Frame names in descent order: first the frame nest of the top page, then the inline
        /// frame inner inside it. The same page therefore appears twice, once under main and once
        /// at the end of this list, so actions through the list do not touch main.
        /// </summary>
        private static readonly ArrayList alFrameList = new ArrayList { "nest", "inner" };
        private readonly PageServer server = PageServer.Shared;

        /// <summary>
        /// All three files take the page name as a suffix, so each test gets its own nest and top
        /// pages. The page goes through WritePage with title Framed, while the frameset and nest
        /// pages are written raw to the files TempFile names.
        /// </summary>
        private IeDriver OpenFrames(string sPage, string sBody)
        {
            server.WritePage(sPage, "Framed", sBody);
            File.WriteAllText(server.TempFile("nest-" + sPage), "<html><body><iframe name=\"inner\" src=\"" + sPage + "\"></iframe></body></html>");
            File.WriteAllText(server.TempFile("top-" + sPage), "<html><head><title>Frames</title></head><frameset cols=\"50%,50%\">" +
                "<frame name=\"main\" src=\"" + sPage + "\"><frame name=\"nest\" src=\"nest-" + sPage + "\"></frameset></html>");
            return PageServer.OpenInNewIeDriver(server.sBaseUrl + "top-" + sPage);
        }

        private IeDriver OpenForm()
        {
            return OpenFrames("frameform.html", IeDriverPageTests.FORM_PAGE);
        }

        /// <summary>
        /// Checks the request text in frame main and that the top title is still Frames. Together
        /// these show the answer loaded inside the frame instead of replacing the frameset.
        /// </summary>
        private static void AssertFrameAnswered(IeDriver ieDriver, string sRequest)
        {
            Assert.True(ieDriver.CheckFrameForMessage("main", sRequest), sRequest);
            Assert.Equal("Frames", ieDriver.GetLocationName());
        }

        [Fact]
        public void ButtonsInAFrameSubmitTheFormThere()
        {
            IeDriver ieDriver = OpenForm();
            // Clicking send posts the form with its default qty of 1.
            Assert.True(ieDriver.ClickButtonInFrame("main", "send", false));
            AssertFrameAnswered(ieDriver, "POST /answer qty=1");
            ieDriver = OpenForm();
            // The value must belong to a button named act: Delete has none, Save has one.
            Assert.False(ieDriver.ClickButtonWithValueInFrame("main", "act", "Delete", false));
            Assert.True(ieDriver.ClickButtonWithValueInFrame("main", "act", "Save", false));
            AssertFrameAnswered(ieDriver, "POST /answer");
            ieDriver = OpenForm();
            // Load exists but does not carry the text save now. The Save button's title matches
            // SAVE NOW, so the text is expected to match regardless of case.
            Assert.False(ieDriver.ClickButtonWithValueAndTextInFrame("main", "act", "Load", "save now", false));
            Assert.True(ieDriver.ClickButtonWithValueAndTextInFrame("main", "act", "Save", "SAVE NOW", false));
            AssertFrameAnswered(ieDriver, "POST /answer");
            ieDriver = OpenForm();
            // Acting through the frame list changes only the inner copy. Its answer is found
            // there, while main still shows the form and holds no POST /answer text.
            Assert.True(ieDriver.ClickButtonInFrameList(alFrameList, "send", false));
            Assert.True(ieDriver.CheckFrameListForMessage(alFrameList, "POST /answer qty=1"));
            Assert.False(ieDriver.CheckFrameForMessage("main", "POST /answer"));
        }

        [Fact]
        public void LinksAndImagesInAFrameLoadTheirPageThere()
        {
            string sLinks = "<a href=\"/answer?item=1\">Item 1</a> <a href=\"/answer?item=2\">Item 2</a>" +
                "<a href=\"/answer?edit=1\"><img src=\"edit1.gif\"></a> <a href=\"/answer?edit=2\"><img src=\"edit2.gif\"></a>";
            IeDriver ieDriver = OpenFrames("framelinks.html", sLinks);
            // Link text is matched as a part, regardless of case. item hits Item 1 first, so its
            // request is the one expected, while Item 9 matches nothing.
            Assert.False(ieDriver.ClickLinkInFrame("main", "Item 9", false));
            Assert.True(ieDriver.ClickLinkInFrame("main", "item", false));
            AssertFrameAnswered(ieDriver, "GET /answer?item=1");
            // The same search through the frame list acts on the inner copy, which still holds the
            // untouched links.
            Assert.False(ieDriver.ClickLinkInFrameList(alFrameList, "Item 9", false));
            Assert.True(ieDriver.ClickLinkInFrameList(alFrameList, "item", false));
            Assert.True(ieDriver.CheckFrameListForMessage(alFrameList, "GET /answer?item=1"));
            ieDriver = OpenFrames("framelinks.html", sLinks);
            // Images are matched by part of their source. logo.gif is absent, while gif first
            // matches edit1.gif, whose enclosing anchor loads edit=1.
            Assert.False(ieDriver.ClickImageInFrame("main", "logo.gif", false));
            Assert.True(ieDriver.ClickImageInFrame("main", "gif", false));
            AssertFrameAnswered(ieDriver, "GET /answer?edit=1");
        }

        [Fact]
        public void CheckBoxesAndEditBoxesInAFrameAreSentWithTheirForm()
        {
            IeDriver ieDriver = OpenForm();
            // Three edits change the main frame's form before one submit. The expected body lists
            // the fields in form order, and gift=yes appears only because the box was ticked.
            ieDriver.ClickCheckBoxInFrame("main", "gift", false);
            ieDriver.SetEditBoxInFrame("main", "qty", "4");
            ieDriver.ClickAndSetEditBoxInFrame("main", "note", "rush");
            Assert.True(ieDriver.SubmitFormInFrame("main", "order", false));
            AssertFrameAnswered(ieDriver, "qty=4&note=rush&gift=yes&ship=post&color=red");
            // Purple is no option of color, so choosing it fails.
            Assert.False(OpenForm().SetDropBoxValueInFrameList(alFrameList, "color", "Purple", false));
            // The size box starts on Small, with a blank option between Small and Large. Choosing
            // Large through the list is expected to succeed, so an unchosen blank option does not
            // stop the search.
            ieDriver = OpenFrames("framesize.html", "<select name=\"size\"><option selected>Small</option><option></option><option>Large</option></select>");
            Assert.True(ieDriver.SetDropBoxValueInFrameList(alFrameList, "size", "Large", false));
        }

        [Fact]
        public void FormsInFramesAreFilledAndSubmittedByNameAndContents()
        {
            IeDriver ieDriver = OpenForm();
            // Radio, edit, click-and-set and drop box calls through the list all change the inner
            // copy's form. The expected body sends color=blue, the option value, although the text
            // Blue was asked for.
            Assert.True(ieDriver.ClickRadioButtonInFrameList(alFrameList, "ship", "courier", false));
            ieDriver.SetEditBoxInFrameList(alFrameList, "qty", "6");
            ieDriver.ClickAndSetEditBoxInFrameList(alFrameList, "note", "soon");
            Assert.True(ieDriver.SetDropBoxValueInFrameList(alFrameList, "color", "Blue", false));
            Assert.True(ieDriver.SubmitFormInFrameList(alFrameList, "order", false));
            Assert.True(ieDriver.CheckFrameListForMessage(alFrameList, "qty=6&note=soon&ship=courier&color=blue"));
            ieDriver = OpenForm();
            // By contents, the form is found from a field name it holds: qty is in order, payment
            // is nowhere.
            Assert.False(ieDriver.SubmitFormInFrameByContents("main", "payment", false));
            Assert.True(ieDriver.SubmitFormInFrameByContents("main", "qty", false));
            AssertFrameAnswered(ieDriver, "POST /answer qty=1");
        }

        [Fact]
        public void TextInFramesIsFoundReadAndWritten()
        {
            IeDriver ieDriver = OpenFrames("frametext.html", IeDriverFileListTests.ANCHOR_PAGE);
            // Text is matched regardless of case: OWNER finds the cell Owner.
            Assert.True(ieDriver.CheckFrameForMessage("main", "OWNER"));
            Assert.False(ieDriver.CheckFrameForMessage("main", "absent"));
            Assert.False(ieDriver.CheckFrameListForMessage(alFrameList, "absent"));
            // The cell after the bold Total is read, and total in lower case still finds it.
            Assert.Equal("42", ieDriver.GetTableDataAfterBoldTextInFrame("main", "total"));
            // The reverse lookup: the bold text in the cell after the one reading Owner.
            Assert.Equal("Ann", ieDriver.GetBoldTextFromTableDataInFrameList(alFrameList, "Owner"));
            string sText = server.TempFile("frame.txt");
            ieDriver.CreateTextFileFromDocumentInFrame("main", sText);
            // The text file holds the frame's page text with each paragraph and table row on its
            // own line ending in CR LF. Anchors and cells are joined by spaces, and only the start
            // of the file is checked.
            Assert.StartsWith("a.pdf b.doc c.pdf Home\r\nd.pdf e.pdf old\r\nTotal 42", File.ReadAllText(sText));
            ArrayList alNames = new ArrayList();
            ieDriver.GetExactFileNamesInFrame("main", alNames, new ArrayList { "doc" });
            Assert.Equal(new ArrayList { "b.doc" }, alNames);
        }

        [Fact]
        public void FileNamesInFramesAreTakenFromTables()
        {
            IeDriver ieDriver = OpenFrames("frameranges.html", IeDriverFileListTests.RANGE_PAGE);
            ArrayList alNames = new ArrayList();
            ArrayList alIds = new ArrayList();
            ieDriver.GetFileNamesByTableAndRangeInFrame("main", alNames, new ArrayList { "pdf" }, new ArrayList { "2026-02" });
            Assert.Equal(new ArrayList { "q2.pdf" }, alNames);
            alNames.Clear();
            // Names come from anchors in cells with an id, and the ids line up with them index by
            // index. The pdf type leaves out q3.doc.
            ieDriver.GetFileNamesAndIdsFromTableDataInFrame("main", alNames, alIds, new ArrayList { "pdf" });
            Assert.Equal(new ArrayList { "q1.pdf", "q2.pdf" }, alNames);
            Assert.Equal(new ArrayList { "F1", "F2" }, alIds);
        }

        [Fact]
        public void FileNamesAndLinksFromMultiTableInFramesFitTheDatesAndTypes()
        {
            IeDriver ieDriver = OpenFrames("framemulti.html", IeDriverFileListTests.MULTI_TABLE_PAGE);
            Hashtable htFiles = new Hashtable();
            // Gives the same result as the single-page multi-table test, reached through frame
            // main.
            ieDriver.GetFileNamesAndLinksFromMultiTableInFrame("main", new ArrayList { "2026-01" }, new ArrayList { "pdf" }, htFiles);
            Assert.Equal(new[] { "jan.pdf" }, htFiles.Keys);
            Assert.Equal(server.sBaseUrl + "get?id=F101", htFiles["jan.pdf"]);
            Hashtable htFileData = new Hashtable();
            // With no date or type arguments, the list variant fills one DownloadFileData per file
            // from the form-text table. Only jan.pdf is expected, keyed without its leading
            // non-breaking space. Its subject, date and three action hrefs are made absolute, and
            // the multi-table rows add no entry.
            ieDriver.GetFileNamesAndLinksFromMultiTableInFrameList(alFrameList, htFileData);
            IeDriver.DownloadFileData downloadFileData = (IeDriver.DownloadFileData)htFileData["jan.pdf"];
            Assert.Single(htFileData);
            Assert.Equal("Monthly", downloadFileData.FileSubject);
            Assert.Equal("2026-01-05", downloadFileData.FileDate);
            Assert.Equal(server.sBaseUrl + "read?id=1", downloadFileData.FileViewLink);
            Assert.Equal(server.sBaseUrl + "download?id=1", downloadFileData.FileDownloadLink);
            Assert.Equal(server.sBaseUrl + "delete?id=1", downloadFileData.FileDeleteLink);
            htFileData.Clear();
            // Two form-text tables naming jan.pdf give two entries, the second keyed jan.pdf1.
            OpenFrames("frametwice.html", IeDriverFileListTests.TWICE_LISTED_PAGE).GetFileNamesAndLinksFromMultiTableInFrameList(alFrameList, htFileData);
            Assert.Equal(2, htFileData.Count);
            Assert.True(htFileData.ContainsKey("jan.pdf") && htFileData.ContainsKey("jan.pdf1"));
        }
    }
}
