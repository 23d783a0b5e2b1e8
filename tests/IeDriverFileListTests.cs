/*
 * Checks IeDriver's file-listing calls against small pages built from constant HTML, each served
 * through the shared PageServer under the title Files. Each test opens a fresh driver on one page
 * and passes file types (extensions) and filter strings as ArrayLists. It then compares what the
 * driver fills into the caller's ArrayList or Hashtable with the names, anchor markup or absolute
 * hrefs expected. ANCHOR_PAGE, RANGE_PAGE, MULTI_TABLE_PAGE and TWICE_LISTED_PAGE are internal so
 * the frame tests can reuse them inside a frameset.
 */
using System.Collections;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>IeDriver lists the file names and links of a page, and works pages inside frames.</summary>
    public class IeDriverFileListTests
    {
        /// <summary>
        /// Each item gives the listings a case to tell apart. a.pdf has no class, b.doc and c.pdf
        /// carry class old, and Home has no extension. The bold names d.pdf and e.pdf sit outside
        /// anchors, with e.pdf marked old. The table pairs bold labels with the cells after them:
        /// Total then 42, Owner then bold Ann.
        /// </summary>
        internal const string ANCHOR_PAGE =
            "<p><a href=\"/files/a.pdf\">a.pdf</a> <a href=\"/files/b.doc\" class=\"old\">b.doc</a> <a href=\"/files/c.pdf\" class=\"old\">c.pdf</a> <a href=\"/home\">Home</a></p>" +
            "<p><b>d.pdf</b> <b>e.pdf old</b></p>" +
            "<table><tr><td><b>Total</b></td><td>42</td></tr><tr><td>Owner</td><td><b>Ann</b></td></tr></table>";
        /// <summary>
        /// Each row has a cell with an id holding the file anchor, and a cell whose text is the
        /// range. q1 and q3 share a range but q3 is a doc, so a pdf type with that range keeps only
        /// q1.
        /// </summary>
        internal const string RANGE_PAGE =
            "<table><tr><td id=\"F1\"><a href=\"/files/q1.pdf\">q1.pdf</a></td><td>2026-01</td></tr>" +
            "<tr><td id=\"F2\"><a href=\"/files/q2.pdf\">q2.pdf</a></td><td>2026-02</td></tr>" +
            "<tr><td id=\"F3\"><a href=\"/files/q3.doc\">q3.doc</a></td><td>2026-01</td></tr></table>";
        /// <summary>
        /// One row of formText cells in the order subject, name, description, date, then read,
        /// download and delete anchors. The name starts with a non-breaking space, yet the frame
        /// tests expect it keyed as plain jan.pdf.
        /// </summary>
        private const string FORM_TEXT_TABLE =
            "<table><tr><td class=\"formText\">Monthly</td><td class=\"formText\">&nbsp;jan.pdf</td><td class=\"formText\">January report</td><td class=\"formText\">2026-01-05</td>" +
            "<td class=\"formText\"><div><a href=\"/read?id=1\">Read</a> <a href=\"/download?id=1\">Download</a> <a href=\"/delete?id=1\">Delete</a></div></td></tr></table>";
        /// <summary>
        /// Format arguments: {0} is the row id, used in every span id and in the link query; {1} is
        /// the date, {2} the file name and {3} the type.
        /// </summary>
        private const string MULTI_TABLE_ROW =
            "<tr><td><span id=\"{0}_date\" class=\"fileDate\">{1}</span></td><td><span id=\"{0}_name\" class=\"fileName\">{2}</span></td>" +
            "<td><span id=\"{0}_type\" class=\"fileType\">{3}</span></td><td><a id=\"{0}_link\" href=\"/get?id={0}\">View/Download</a></td></tr>";

        /// <summary>A table of several files, of which only jan.pdf fits 2026-01 and pdf, then a table of form text.</summary>
        internal static readonly string MULTI_TABLE_PAGE = "<table>" + string.Format(MULTI_TABLE_ROW, "F101", "2026-01-05", "jan.pdf", "pdf")
            + string.Format(MULTI_TABLE_ROW, "F102", "2026-02-01", "feb.pdf", "pdf") + string.Format(MULTI_TABLE_ROW, "F103", "2026-01-07", "notes.doc", "doc")
            + "</table>" + FORM_TEXT_TABLE;

        /// <summary>jan.pdf twice: in two rows of a multi-table, and in two tables of form text.</summary>
        internal static readonly string TWICE_LISTED_PAGE = "<table>" + string.Format(MULTI_TABLE_ROW, "F104", "2026-01-05", "jan.pdf", "pdf")
            + string.Format(MULTI_TABLE_ROW, "F105", "2026-01-09", "jan.pdf", "pdf") + "</table>" + FORM_TEXT_TABLE + FORM_TEXT_TABLE;
        private readonly PageServer server = PageServer.Shared;

        /// <summary>
        /// Every page of this class opens with the title Files; the page name and body pass through
        /// unchanged.
        /// </summary>
        private IeDriver Open(string sName, string sBody)
        {
            return server.Open(sName, "Files", sBody);
        }

        [Fact]
        public void FileNamesAreListedFromAnchorsOfTheTypesGiven()
        {
            IeDriver ieDriver = Open("anchors.html", ANCHOR_PAGE);
            ArrayList alNames = new ArrayList();
            // GetFileNames adds the whole anchor markup, not the bare name, and only for pdf. So
            // b.doc and Home are left out, and a.pdf and c.pdf come in page order.
            ieDriver.GetFileNames(alNames, new ArrayList { "pdf" });
            Assert.Equal(new ArrayList { "<a href=\"/files/a.pdf\">a.pdf</a>", "<a href=\"/files/c.pdf\" class=\"old\">c.pdf</a>" }, alNames);
            alNames.Clear();
            // A null entry among the types is expected to be passed over. The names come in page
            // order a, b, c rather than grouped by type, which would give a, c, b.
            ieDriver.GetExactFileNames(alNames, new ArrayList { "pdf", "doc", null });
            Assert.Equal(new ArrayList { "a.pdf", "b.doc", "c.pdf" }, alNames);
            alNames.Clear();
            // A type absent from the page leaves the list empty.
            ieDriver.GetExactFileNames(alNames, new ArrayList { "xls" });
            Assert.Empty(alNames);
        }

        [Fact]
        public void FileNamesAndLinksAreListedInEachForm()
        {
            IeDriver ieDriver = Open("anchors.html", ANCHOR_PAGE);
            ArrayList alNames = new ArrayList();
            ArrayList alLinks = new ArrayList();
            // The two lists fill in step, so the name at each index pairs with the anchor markup
            // at the same index.
            ieDriver.GetFileNamesAndLinks(alNames, alLinks, new ArrayList { "doc" });
            Assert.Equal(new ArrayList { "b.doc" }, alNames);
            Assert.Equal(new ArrayList { "<a href=\"/files/b.doc\" class=\"old\">b.doc</a>" }, alLinks);
            Hashtable htFiles = new Hashtable();
            // Both pdf and .pdf are given, yet the test expects exactly two entries, a.pdf and
            // c.pdf, each keyed by name with its anchor markup as value.
            ieDriver.GetFileNamesAndLinks(new ArrayList { "pdf", ".pdf" }, htFiles);
            Assert.Equal(2, htFiles.Count);
            Assert.Equal("<a href=\"/files/a.pdf\">a.pdf</a>", htFiles["a.pdf"]);
            htFiles.Clear();
            // The filter list narrows the anchors to those containing old or class. a.pdf has
            // neither, so only c.pdf is expected.
            ieDriver.GetFileNamesAndLinks(new ArrayList { "pdf" }, new ArrayList { "old", "class" }, htFiles);
            Assert.Equal(new[] { "c.pdf" }, htFiles.Keys);
            htFiles.Clear();
            // The Href variant stores the href resolved against the page's base address instead of
            // the markup, so /files/c.pdf comes back as the base followed by files/c.pdf.
            ieDriver.GetFileNamesAndLinksHref(new ArrayList { "pdf", ".pdf" }, htFiles);
            Assert.Equal(2, htFiles.Count);
            Assert.Equal(server.sBaseUrl + "files/c.pdf", htFiles["c.pdf"]);
        }

        [Fact]
        public void FileNamesAndLinksAreFilteredByAnchorAndBoldText()
        {
            IeDriver ieDriver = Open("anchors.html", ANCHOR_PAGE);
            ArrayList alNames = new ArrayList();
            ArrayList alLinks = new ArrayList();
            // With the filter old, only c.pdf among the pdf anchors contains it.
            ieDriver.GetFileNamesAndLinksWithFilter(alNames, alLinks, new ArrayList { "pdf" }, "old");
            Assert.Equal(new ArrayList { "c.pdf" }, alNames);
            alNames.Clear();
            alLinks.Clear();
            // WithoutFilter keeps the complement: a.pdf, with its markup in the link list at the
            // same index.
            ieDriver.GetFileNamesAndLinksWithoutFilter(alNames, alLinks, new ArrayList { "pdf" }, "old");
            Assert.Equal(new ArrayList { "a.pdf" }, alNames);
            Assert.Equal(new ArrayList { "<a href=\"/files/a.pdf\">a.pdf</a>" }, alLinks);
            alLinks.Clear();
            // Anchors containing old are dropped. Asking for doc as well adds nothing, since b.doc
            // carries old too, which leaves only a.pdf.
            ieDriver.GetFilteredFileLinksByAnchor(alLinks, new ArrayList { "pdf", "doc" }, "old");
            Assert.Equal(new ArrayList { "<a href=\"/files/a.pdf\">a.pdf</a>" }, alLinks);
            alNames.Clear();
            // Here the filter is a file name: excluding anchors that contain a.pdf leaves b.doc
            // and c.pdf in page order.
            ieDriver.GetFilteredFileNamesByAnchor(alNames, new ArrayList { "pdf", "doc" }, "a.pdf");
            Assert.Equal(new ArrayList { "b.doc", "c.pdf" }, alNames);
            alNames.Clear();
            // Bold text is searched instead of anchors. d.pdf and e.pdf old are the bold pdf
            // names, and the filter old drops the second.
            ieDriver.GetFilteredFileNamesByBoldText(alNames, new ArrayList { "pdf" }, "old");
            Assert.Equal(new ArrayList { "d.pdf" }, alNames);
            alNames.Clear();
            // The range strings are matched against anchor text. c. and b. both occur, but only
            // pdf is asked for, so b.doc drops out.
            ieDriver.GetFileNamesByAnchorAndRange(alNames, new ArrayList { "pdf" }, new ArrayList { "c.", "b." });
            Assert.Equal(new ArrayList { "c.pdf" }, alNames);
        }

        [Fact]
        public void FileNamesAndLinksAreTakenFromTableRowsInRange()
        {
            IeDriver ieDriver = Open("ranges.html", RANGE_PAGE);
            ArrayList alNames = new ArrayList();
            ArrayList alLinks = new ArrayList();
            // The range is matched against the cell beside the file anchor. q1 and q3 both fit it,
            // and q3 fails the pdf type.
            ieDriver.GetFileNamesByTableAndRange(alNames, new ArrayList { "pdf" }, new ArrayList { "2026-01" });
            Assert.Equal(new ArrayList { "q1.pdf" }, alNames);
            alNames.Clear();
            ieDriver.GetFileNamesAndLinksByTableAndRange(alNames, alLinks, new ArrayList { "pdf" }, new ArrayList { "2026-02" });
            Assert.Equal(new ArrayList { "q2.pdf" }, alNames);
            Assert.Equal(new ArrayList { "<a href=\"/files/q2.pdf\">q2.pdf</a>" }, alLinks);
        }

        [Fact]
        public void FileNamesAndLinksFromMultiTableFitTheDatesAndTypes()
        {
            IeDriver ieDriver = Open("multi.html", MULTI_TABLE_PAGE);
            Hashtable htFiles = new Hashtable();
            // Only the F101 row has both a date fitting the range and type pdf. The value is that
            // row's link resolved against the base address, and the form-text table after it is
            // expected to add nothing.
            ieDriver.GetFileNamesAndLinksFromMultiTable(new ArrayList { "2026-01" }, new ArrayList { "pdf" }, htFiles);
            Assert.Equal(new[] { "jan.pdf" }, htFiles.Keys);
            Assert.Equal(server.sBaseUrl + "get?id=F101", htFiles["jan.pdf"]);
            htFiles.Clear();
            // A range that fits no row's date leaves the table empty.
            ieDriver.GetFileNamesAndLinksFromMultiTable(new ArrayList { "2025" }, new ArrayList { "pdf" }, htFiles);
            Assert.Empty(htFiles);
            // The same name in two fitting rows is expected to keep both. The first goes under
            // jan.pdf and the second under jan.pdf1, the name with 1 appended, rather than
            // overwriting.
            ieDriver = Open("twice.html", TWICE_LISTED_PAGE);
            ieDriver.GetFileNamesAndLinksFromMultiTable(new ArrayList { "2026-01" }, new ArrayList { "pdf" }, htFiles);
            Assert.Equal(server.sBaseUrl + "get?id=F104", htFiles["jan.pdf"]);
            Assert.Equal(server.sBaseUrl + "get?id=F105", htFiles["jan.pdf1"]);
        }
    }
}
