/*
 * Drives IeDriver's single-page calls against FORM_PAGE and a few smaller pages, each opened
 * through the shared PageServer. Every test opens a fresh page and acts on elements by name, id,
 * value or text. It then reads the element back, or submits the form and uses AssertAnswered to
 * check that the Answer page shows the request the form should send. IeDriverLinkTests does the
 * same for anchors found by their text, markup and filter strings. FORM_PAGE and AssertAnswered
 * are internal so the frame, script and link tests reuse them.
 */
using System.Collections;
using Xunit;

namespace ObveRo.Tests
{
    /// <summary>IeDriver works a page: elements, buttons, check boxes, radio buttons, edit boxes, drop boxes and forms.</summary>
    public class IeDriverPageTests
    {
        /// <summary>
        /// The form order posts to /answer with fields in the order qty (starting at 1), note,
        /// gift, ship (post checked) and color (red first), the body order the assertions expect.
        /// An unticked gift is left out of the body. Outside the form, the Press button, the msg
        /// paragraph and a body change handler let tests see script effects in msg without a page
        /// load.
        /// </summary>
        internal const string FORM_PAGE =
            "<body onchange=\"document.getElementById('msg').innerText='Changed'\">" +
            "<form name=\"order\" action=\"/answer\" method=\"post\"><fieldset><legend>Order details</legend>" +
            "<input type=\"text\" name=\"qty\" value=\"1\"><input type=\"text\" name=\"note\">" +
            "<input type=\"checkbox\" name=\"gift\" value=\"yes\">" +
            "<input type=\"radio\" name=\"ship\" value=\"post\" checked><input type=\"radio\" name=\"ship\" value=\"courier\">" +
            "<select name=\"color\"><option value=\"red\">Red</option><option value=\"green\">Green dark</option><option value=\"blue\">Blue light large</option></select>" +
            "<input type=\"submit\" name=\"send\" id=\"send\" value=\"Send order\">" +
            "<input type=\"submit\" name=\"act\" value=\"Load\"><input type=\"submit\" name=\"act\" value=\"Save\" title=\"save now\"></fieldset></form>" +
            "<p id=\"msg\">Waiting</p><button id=\"press\" onclick=\"document.getElementById('msg').innerText='Pressed'; return false;\">Press</button>" +
            "<a href=\"/answer?item=7\">Item 7</a> <a href=\"/answer?edit=7\"><img src=\"edit.gif\"></a>";

        private readonly PageServer server = PageServer.Shared;

        /// <summary>
        /// Every test reopens the form so that one test's edits and submits do not carry into the
        /// next.
        /// </summary>
        private IeDriver OpenForm()
        {
            return server.Open("form.html", "Form", FORM_PAGE);
        }

        /// <summary>
        /// The answer page is recognized by its title Answer, and its text must then contain the
        /// request. The request doubles as the assertion message, so a failure names it.
        /// </summary>
        internal static void AssertAnswered(IeDriver ieDriver, string sRequest)
        {
            Assert.Equal("Answer", ieDriver.GetLocationName());
            Assert.True(ieDriver.CheckPageForMessage(sRequest), sRequest);
        }

        [Fact]
        public void SetElementSetsTheValueThatTheFormSends()
        {
            IeDriver ieDriver = OpenForm();
            // SetElement finds qty by name, and the new value goes out as qty=5 when the form is
            // submitted.
            ieDriver.SetElement("qty", "5");
            Assert.True(ieDriver.SubmitFormByName("order", false));
            AssertAnswered(ieDriver, "POST /answer qty=5&note=&ship=post&color=red");
        }

        [Fact]
        public void ElementsAreFoundAndClickedByIdAndByValue()
        {
            IeDriver ieDriver = OpenForm();
            // GetElementById hands back the element object itself, whose innerText is read here
            // directly.
            Assert.Equal("Waiting", ieDriver.GetElementById("msg").innerText);
            ieDriver.ClickElementById("press");
            Assert.Equal("Pressed", ieDriver.GetElementTextById("msg"));
            ieDriver = OpenForm();
            // Clicks by tag and value: the BUTTON whose text is Press. Its handler returns false,
            // so the title stays Form and no answer page loads.
            ieDriver.ClickElementByValue("BUTTON", "Press");
            Assert.Equal("Pressed", ieDriver.GetElementTextById("msg"));
            Assert.Equal("Form", ieDriver.GetLocationName());
        }

        [Fact]
        public void ButtonsSubmitTheirForm()
        {
            IeDriver ieDriver = OpenForm();
            // The expected text is matched as a part of the answer page, so this assertion gives
            // only the field pairs and omits the method.
            Assert.True(ieDriver.ClickButton("send", true));
            AssertAnswered(ieDriver, "qty=1&note=&ship=post&color=red");
            ieDriver = OpenForm();
            Assert.True(ieDriver.ClickButtonWithValue("INPUT", "Send order", true));
            AssertAnswered(ieDriver, "POST /answer");
            ieDriver = OpenForm();
            // The unknown button is found by value alone, in any form; Cancel order exists
            // nowhere.
            Assert.False(ieDriver.ClickUnknownButtonWithValue("Cancel order", false));
            Assert.True(ieDriver.ClickUnknownButtonWithValue("Send order", false));
            AssertAnswered(ieDriver, "POST /answer qty=1");
            // Save is contained in both button values. The test expects the first form's button,
            // so the request is GET /saved: GET because neither form names a method.
            ieDriver = server.Open("savebuttons.html", "Save", "<form action=\"/saved\"><input type=\"submit\" value=\"Save\"></form>" +
                "<form action=\"/drafted\"><input type=\"submit\" value=\"Save draft\"></form>");
            Assert.True(ieDriver.ClickUnknownButtonWithValue("Save", false));
            AssertAnswered(ieDriver, "GET /saved");
        }

        [Fact]
        public void IconButtonLinkIsClickedAfterItsTarget()
        {
            IeDriver ieDriver = OpenForm();
            // The icon link is chosen by a link text and an image source. Item 9 is not on the
            // page, so nothing is clicked. With Item 7, the anchor around edit.gif is followed to
            // edit=7.
            Assert.False(ieDriver.ClickIconButtonLink("Item 9", "edit.gif", false));
            Assert.True(ieDriver.ClickIconButtonLink("Item 7", "edit.gif", false));
            AssertAnswered(ieDriver, "GET /answer?edit=7");
        }

        [Fact]
        public void CheckBoxAndRadioButtonChangeWhatTheFormSends()
        {
            IeDriver ieDriver = OpenForm();
            // Ticking gift adds gift=yes between note and ship in the body. train is no ship
            // value, so that radio call fails, while courier replaces the checked post.
            ieDriver.ClickCheckbox("gift", false);
            Assert.False(ieDriver.ClickRadioButtonWithValue("ship", "train"));
            Assert.True(ieDriver.ClickRadioButtonWithValue("ship", "courier"));
            ieDriver.SubmitFormByName("order", false);
            AssertAnswered(ieDriver, "qty=1&note=&gift=yes&ship=courier&color=red");
        }

        [Fact]
        public void EditBoxesAreReadClickedAndSet()
        {
            IeDriver ieDriver = OpenForm();
            // The box is read from the page each time: 1 comes from the value attribute and 3 is
            // the set value.
            Assert.Equal("1", ieDriver.GetEditBoxValue("qty"));
            ieDriver.SetEditBoxValue("qty", "3");
            Assert.Equal("3", ieDriver.GetEditBoxValue("qty"));
            // ClickEditBox alone leaves note empty; ClickAndSetEditBox then fills it.
            ieDriver.ClickEditBox("note");
            ieDriver.ClickAndSetEditBox("note", "rush");
            Assert.Equal("rush", ieDriver.GetEditBoxValue("note"));
            ieDriver.SubmitFormByName("order", false);
            AssertAnswered(ieDriver, "qty=3&note=rush");
        }

        [Fact]
        public void DropBoxOptionIsChosenWhenItExists()
        {
            IeDriver ieDriver = OpenForm();
            // Option text is matched as a part: Green picks Green dark, and the body sends its
            // value green.
            Assert.True(ieDriver.SetDropBoxValue("color", "Green", false));
            ieDriver.SubmitFormByName("order", false);
            AssertAnswered(ieDriver, "color=green");
            Assert.False(OpenForm().SetDropBoxValue("color", "Purple", false));
            // The ReturnValue form gives the chosen option's full text, matched regardless of
            // case, so blue finds Blue light large. It gives the empty string when nothing fits.
            Assert.Equal("Blue light large", OpenForm().SetDropBoxReturnValue("color", "blue", false));
            Assert.Equal("", OpenForm().SetDropBoxReturnValue("color", "Purple", false));
            // The filter must also be in the option text: large is, small is not. With two filters
            // both must be present: light and large are, dark is not.
            Assert.Equal("Blue light large", OpenForm().SetDropBoxWithFilter("color", "Blue", "large", false));
            Assert.Equal("", OpenForm().SetDropBoxWithFilter("color", "Blue", "small", false));
            Assert.Equal("Blue light large", OpenForm().SetDropBoxWithFilters("color", "Blue", "light", "large", false));
            Assert.Equal("", OpenForm().SetDropBoxWithFilters("color", "Blue", "dark", "large", false));
            // a chosen option with no text ends the search, as one that the search has blanked does
            ieDriver = server.Open("blankbox.html", "Blank box", "<select name=\"state\"><option selected></option><option>Ohio</option></select>");
            // Ohio exists and contains both hi and io, yet each of the four calls is expected to
            // come back false or empty.
            Assert.False(ieDriver.SetDropBoxValue("state", "Ohio", false));
            Assert.Equal("", ieDriver.SetDropBoxReturnValue("state", "Ohio", false));
            Assert.Equal("", ieDriver.SetDropBoxWithFilter("state", "Ohio", "hi", false));
            Assert.Equal("", ieDriver.SetDropBoxWithFilters("state", "Ohio", "hi", "io", false));
        }

        [Fact]
        public void DropBoxOptionIsChosenTheAlternateWay()
        {
            IeDriver ieDriver = OpenForm();
            // The alternate setter is checked against the same body, where Blue is sent as the
            // value blue.
            Assert.True(ieDriver.SetDropBoxValueAlternate("color", "Blue", false));
            ieDriver.SubmitFormByName("order", false);
            AssertAnswered(ieDriver, "color=blue");
            Assert.False(OpenForm().SetDropBoxValueAlternate("color", "Purple", false));
            // Its ReturnValue form also gives the full text, here Green dark for green.
            Assert.Equal("Green dark", OpenForm().SetDropBoxReturnValueAlternate("color", "green", false));
            Assert.Equal("", OpenForm().SetDropBoxReturnValueAlternate("color", "Purple", false));
            ieDriver = OpenForm();
            // With a filter, large fits Blue light large, while small fits no option.
            Assert.True(ieDriver.SetDropBoxValueAlternateWithFilter("color", "Blue", "large", false));
            ieDriver.SubmitFormByName("order", false);
            AssertAnswered(ieDriver, "color=blue");
            Assert.False(OpenForm().SetDropBoxValueAlternateWithFilter("color", "Blue", "small", false));
        }

        [Fact]
        public void FireEventForDropBoxRunsTheDocumentHandler()
        {
            IeDriver ieDriver = OpenForm();
            // The onchange handler sits on the body, not on the select, so the fired event is
            // expected to reach the body and write Changed into msg.
            ieDriver.FireEventForDropBox("color", "onchange", false);
            Assert.Equal("Changed", ieDriver.GetElementTextById("msg"));
        }

        [Fact]
        public void FormsAreSubmittedByNameAndByLegend()
        {
            IeDriver ieDriver = OpenForm();
            Assert.True(ieDriver.SubmitFormByName("order", true));
            AssertAnswered(ieDriver, "POST /answer qty=1&note=&ship=post&color=red");
            ieDriver = OpenForm();
            // The legend is matched as a part, regardless of case: order DETAILS finds Order
            // details, while Payment finds nothing.
            Assert.False(ieDriver.SubmitFormByLegend("Payment", false));
            Assert.True(ieDriver.SubmitFormByLegend("order DETAILS", false));
            AssertAnswered(ieDriver, "POST /answer qty=1");
        }
    }

    /// <summary>IeDriver clicks links by their text, HTML and filters.</summary>
    public class IeDriverLinkTests
    {
        private readonly PageServer server = PageServer.Shared;

        private IeDriver OpenLinks()
        {
            // Report one has its second word inside an i element, so its markup differs from its
            // text. The two anchors differ by class, old and new, and by the query value n.
            return server.Open("links.html", "Links", "<a href=\"/answer?n=1\" class=\"old\">Report <i>one</i></a><a href=\"/answer?n=2\" class=\"new\">Report two</a>");
        }

        private static void AssertAnswered(IeDriver ieDriver, string sQuery)
        {
            IeDriverPageTests.AssertAnswered(ieDriver, "GET /answer?" + sQuery);
        }

        [Fact]
        public void LinksAreClickedByTextAndMarkup()
        {
            IeDriver ieDriver = OpenLinks();
            Assert.False(ieDriver.ClickLink("Report three", false));
            // ClickLink compares text regardless of case, so report TWO finds Report two.
            Assert.True(ieDriver.ClickLink("report TWO", false));
            AssertAnswered(ieDriver, "n=2");
            ieDriver = OpenLinks();
            // ClickExactLink matches against the anchor's inner markup. <i>one is in it, while
            // class, an attribute, is not.
            Assert.False(ieDriver.ClickExactLink("class", false));
            Assert.True(ieDriver.ClickExactLink("<i>one", false));
            AssertAnswered(ieDriver, "n=1");
        }

        [Fact]
        public void LinksAreClickedWithAndWithoutAFilter()
        {
            IeDriver ieDriver = OpenLinks();
            // The filter must appear somewhere in the anchor markup, as class new does here; gone
            // is in neither anchor.
            Assert.False(ieDriver.ClickLinkWithFilter("Report", "gone", false));
            Assert.True(ieDriver.ClickLinkWithFilter("Report", "new", false));
            AssertAnswered(ieDriver, "n=2");
            ieDriver = OpenLinks();
            // WithoutFilter skips anchors containing the filter. answer is in both hrefs, so
            // nothing is left, while old leaves the second anchor.
            Assert.False(ieDriver.ClickLinkWithoutFilter("Report", "answer", false));
            Assert.True(ieDriver.ClickLinkWithoutFilter("Report", "old", false));
            AssertAnswered(ieDriver, "n=2");
        }

        [Fact]
        public void LinksAreClickedWithAllOrAnyOfSeveralFilters()
        {
            IeDriver ieDriver = OpenLinks();
            // All filters must be in one anchor. old is only in the first and n=2 only in the
            // second, so no anchor has both.
            Assert.False(ieDriver.ClickLinkWithAllFilters("Report", new ArrayList { "old", "n=2" }, false));
            Assert.True(ieDriver.ClickLinkWithAllFilters("Report", new ArrayList { "new", "n=2" }, false));
            AssertAnswered(ieDriver, "n=2");
            ieDriver = OpenLinks();
            // Any one filter is enough. Neither gone nor n=3 is present, while old picks the first
            // anchor.
            Assert.False(ieDriver.ClickLinkWithAnyFilters("Report", new ArrayList { "gone", "n=3" }, false));
            Assert.True(ieDriver.ClickLinkWithAnyFilters("Report", new ArrayList { "gone", "old" }, false));
            AssertAnswered(ieDriver, "n=1");
        }
    }
}
