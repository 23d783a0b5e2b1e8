// Stand-in for Internet Explorer (mshtml): the elements of a stand-in page over AngleSharp's DOM, answering
// as IE's do, each castable to the interfaces of its tag. It is not IE.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using SHDocVw;

namespace mshtml
{
    public class HTMLElementClass : IHTMLElement
    {
        private static readonly Regex regexBlock = new Regex("^(p|div|br|tr|li|h[1-6]|table|form|fieldset|legend|ul|ol|dl|dt|dd|option|select|pre|hr|center|blockquote|title)$");
        protected readonly HTMLDocumentClass htmlDocument;
        internal readonly IElement domElement;

        protected HTMLElementClass(HTMLDocumentClass htmlOwner, IElement domOwn)
        {
            htmlDocument = htmlOwner;
            domElement = domOwn;
        }

        internal static HTMLElementClass Create(HTMLDocumentClass htmlOwner, IElement domOwn)
        {
            switch (domOwn.LocalName)
            {
                case "input":
                    return new HTMLInputElementClass(htmlOwner, domOwn);
                case "form":
                    return new HTMLFormElementClass(htmlOwner, domOwn);
                case "a":
                    return new HTMLAnchorElementClass(htmlOwner, domOwn);
                case "select":
                    return new HTMLSelectElementClass(htmlOwner, domOwn);
                case "span":
                    return new HTMLSpanElementClass(htmlOwner, domOwn);
                case "frame":
                case "iframe":
                    return new HTMLFrameElementClass(htmlOwner, domOwn);
                default:
                    return new HTMLElementClass(htmlOwner, domOwn);
            }
        }

        public string tagName
        {
            get { return domElement.LocalName.ToUpperInvariant(); }
        }

        public string id
        {
            get { return domElement.Id ?? ""; }
            set { domElement.Id = value; }
        }

        /// <summary>The rendered text, as IE gives it: null when there is none.</summary>
        public virtual string innerText
        {
            get
            {
                StringBuilder sbText = new StringBuilder();
                AppendText(domElement, sbText);
                string sText = Regex.Replace(Regex.Replace(sbText.ToString(), " +", " "), @" ?\n[\n ]*", "\r\n").Trim(' ', '\r', '\n');
                return (sText.Length == 0) ? null : sText;
            }
            set { domElement.TextContent = value; }
        }

        public string outerText
        {
            get { return innerText; }
            set { domElement.Replace(domElement.Owner.CreateTextNode(value ?? "")); }
        }

        public string innerHTML
        {
            get { return (domElement.InnerHtml.Length == 0) ? null : domElement.InnerHtml; }
            set { domElement.InnerHtml = value ?? ""; }
        }

        /// <summary>The markup of the element in its current state: a selected OPTION carries " selected".</summary>
        public string outerHTML
        {
            get
            {
                string sHtml = domElement.OuterHtml;
                if ((domElement is IHtmlOptionElement) && !domElement.HasAttribute("selected") && IsSelected(domElement))
                {
                    sHtml = "<option selected" + sHtml.Substring("<option".Length);
                }
                return sHtml;
            }
            set { domElement.OuterHtml = value; }
        }

        public IHTMLElement parentElement
        {
            get { return htmlDocument.Wrap(domElement.ParentElement); }
        }

        public object children
        {
            get { return htmlDocument.Collect(domElement.Children); }
        }

        public object all
        {
            get { return htmlDocument.Collect(domElement.QuerySelectorAll("*")); }
        }

        public object document
        {
            get { return htmlDocument; }
        }

        /// <summary>Runs the onclick script, then the default action: a link navigates, a submit button
        /// submits its form, a check box or radio button changes state.</summary>
        public void click()
        {
            // Only this element's own onclick attribute runs; IE bubbles the click so that
            // ancestors' onclick handlers run too, and handlers attached from script are never
            // seen here.
            string sOnClick = domElement.GetAttribute("onclick");
            if ((sOnClick != null) && false.Equals(htmlDocument.RunHandler(sOnClick)))
            {
                return;
            }
            // The link's target attribute is ignored and the page always loads in this window,
            // where IE honors it.
            IElement domLink = domElement.Closest("a[href]");
            string sType = (domElement.GetAttribute("type") ?? ((domElement is IHtmlButtonElement) ? "submit" : "")).ToLowerInvariant();
            IHtmlFormElement domForm = (domElement is IHtmlInputElement) ? ((IHtmlInputElement)domElement).Form : (domElement is IHtmlButtonElement) ? ((IHtmlButtonElement)domElement).Form : null;
            if (domLink != null)
            {
                htmlDocument.ieBrowser.Navigate(((IHTMLAnchorElement)htmlDocument.Wrap(domLink)).href, null);
            }
            else if (sType == "checkbox")
            {
                SetChecked(domElement, !domElement.HasAttribute("checked"));
            }
            else if (sType == "radio")
            {
                // Clears every radio of that name in the whole page, where a browser limits the
                // group to the same form.
                foreach (IElement domRadio in domElement.Owner.QuerySelectorAll("input[type=radio]").Where(e => e.GetAttribute("name") == domElement.GetAttribute("name")))
                {
                    SetChecked(domRadio, domRadio == domElement);
                }
            }
            else if ((domForm != null) && ((sType == "submit") || (sType == "image")))
            {
                ((IHTMLFormElement)htmlDocument.Wrap(domForm)).submit();
            }
        }

        private static void SetChecked(IElement domInput, bool bChecked)
        {
            if (bChecked)
            {
                domInput.SetAttribute("checked", "checked");
            }
            else
            {
                domInput.RemoveAttribute("checked");
            }
        }

        /// <summary>An OPTION is selected when it says so, or when it is the first of a single-choice SELECT that has none selected.</summary>
        internal static bool IsSelected(IElement domOption)
        {
            IElement domSelect = domOption.Closest("select");
            if (domOption.HasAttribute("selected") || (domSelect == null) || domSelect.HasAttribute("multiple"))
            {
                return domOption.HasAttribute("selected");
            }
            IElement[] domOptions = domSelect.QuerySelectorAll("option").ToArray();
            return (domOptions[0] == domOption) && !domOptions.Any(e => e.HasAttribute("selected"));
        }

        private static void AppendText(INode domNode, StringBuilder sbText)
        {
            foreach (INode domChild in domNode.ChildNodes)
            {
                IElement domChildElement = domChild as IElement;
                if (domChild is IText)
                {
                    sbText.Append(Regex.Replace(domChild.TextContent, "[ \t\r\n\f]+", " "));
                }
                else if ((domChildElement != null) && (domChildElement.LocalName != "script") && (domChildElement.LocalName != "style"))
                {
                    bool bBlock = regexBlock.IsMatch(domChildElement.LocalName);
                    sbText.Append(bBlock ? "\n" : "");
                    AppendText(domChildElement, sbText);
                    sbText.Append(bBlock ? "\n" : ((domChildElement.LocalName == "td") || (domChildElement.LocalName == "th")) ? " " : "");
                }
            }
        }

        /// <summary>A URL of the page made absolute against the page's own.</summary>
        protected string Resolve(string sUrl)
        {
            return new Uri(new Uri(htmlDocument.url), sUrl ?? "").AbsoluteUri;
        }
    }

    public class HTMLInputElementClass : HTMLElementClass, HTMLInputElement
    {
        internal HTMLInputElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }

        /// <summary>A button shows its value as its text.</summary>
        public override string innerText
        {
            get { return Regex.IsMatch(domElement.GetAttribute("type") ?? "", "^(?i:button|submit|reset)$") ? value : base.innerText; }
            set { base.innerText = value; }
        }

        public string value
        {
            get { return domElement.GetAttribute("value") ?? ""; }
            set { domElement.SetAttribute("value", value); }
        }

        public string name
        {
            get { return domElement.GetAttribute("name") ?? ""; }
            set { domElement.SetAttribute("name", value); }
        }

        public IHTMLFormElement form
        {
            get { return (IHTMLFormElement)htmlDocument.Wrap(((IHtmlInputElement)domElement).Form); }
        }

        public void focus()
        {
            // Only records the element for activeElement; no onfocus handler runs, as it would in
            // IE.
            htmlDocument.activeElement = this;
        }

        public void setActive()
        {
            htmlDocument.activeElement = this;
        }

        /// <summary>Removes the attributes but id; the input keeps the type it was made with.</summary>
        public void clearAttributes()
        {
            string sType = domElement.GetAttribute("type");
            foreach (string sName in domElement.Attributes.Select(a => a.Name).Where(n => n != "id").ToList())
            {
                domElement.RemoveAttribute(sName);
            }
            if (sType != null)
            {
                domElement.SetAttribute("type", sType);
            }
        }
    }

    public class HTMLFormElementClass : HTMLElementClass, IHTMLFormElement
    {
        internal HTMLFormElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }

        /// <summary>Sends the form's fields by GET query or urlencoded POST and loads the answer.</summary>
        public void submit()
        {
            StringBuilder sbData = new StringBuilder();
            // Disabled fields are sent too, where a browser leaves them out; and because click
            // ends here as well, the pressed submit button's own name and value are never sent, as
            // a browser would send them.
            foreach (IElement domField in ((IHtmlFormElement)domElement).Elements)
            {
                string sName = domField.GetAttribute("name");
                string sType = (domField.GetAttribute("type") ?? "").ToLowerInvariant();
                bool bCheckable = (sType == "checkbox") || (sType == "radio");
                if (string.IsNullOrEmpty(sName) || Regex.IsMatch(sType, "^(submit|button|image|reset|file)$") || (bCheckable && !domField.HasAttribute("checked")))
                {
                    continue;
                }
                foreach (string sValue in FieldValues(domField, bCheckable))
                {
                    sbData.Append(sbData.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(sName)).Append('=').Append(Uri.EscapeDataString(sValue));
                }
            }
            // enctype is ignored: a POST is always sent urlencoded, even when the form asks for
            // multipart/form-data.
            string sAction = Resolve(domElement.GetAttribute("action"));
            if ((domElement.GetAttribute("method") ?? "").ToLowerInvariant() == "post")
            {
                htmlDocument.ieBrowser.Navigate(sAction, sbData.ToString());
            }
            else
            {
                htmlDocument.ieBrowser.Navigate(sAction.Split('?')[0] + "?" + sbData, null);
            }
        }

        /// <summary>What a field sends: an input its value, a SELECT its selected options, a textarea its text.</summary>
        private static string[] FieldValues(IElement domField, bool bCheckable)
        {
            if (domField is IHtmlInputElement)
            {
                return new[] { domField.GetAttribute("value") ?? (bCheckable ? "on" : "") };
            }
            if (domField is IHtmlSelectElement)
            {
                return domField.QuerySelectorAll("option").Where(IsSelected).Select(o => o.GetAttribute("value") ?? o.TextContent).ToArray();
            }
            return new[] { domField.TextContent };
        }
    }

    public class HTMLAnchorElementClass : HTMLElementClass, HTMLAnchorElement
    {
        internal HTMLAnchorElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }

        public string href
        {
            get { return domElement.HasAttribute("href") ? Resolve(domElement.GetAttribute("href")) : ""; }
            set { domElement.SetAttribute("href", value); }
        }
    }

    public class HTMLSelectElementClass : HTMLElementClass, HTMLSelectElement
    {
        internal HTMLSelectElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }
    }

    public class HTMLSpanElementClass : HTMLElementClass, IHTMLSpanElement
    {
        internal HTMLSpanElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }
    }

    /// <summary>A FRAME or IFRAME: its own browser, whose page is loaded from src against the page's URL.</summary>
    public class HTMLFrameElementClass : HTMLElementClass, HTMLFrameBase, IWebBrowser2
    {
        private InternetExplorerClass ieFrame;

        internal HTMLFrameElementClass(HTMLDocumentClass htmlOwner, IElement domOwn) : base(htmlOwner, domOwn)
        {
        }

        public object Document
        {
            get
            {
                if (ieFrame == null)
                {
                    // Loaded on the first read of Document rather than with the page; a missing
                    // src resolves to the page's own URL and loads it again, where IE shows
                    // about:blank.
                    ieFrame = new InternetExplorerClass(false);
                    ieFrame.Navigate(Resolve(domElement.GetAttribute("src")), null);
                }
                return ieFrame.Document;
            }
        }
    }
}
