// Stand-in for Internet Explorer (mshtml): the interfaces of the Microsoft HTML Object Library that the
// drivers call, implemented by the classes in HTMLDocumentClass.cs and HTMLElementClass.cs. It is not IE.
using System.Collections;

namespace mshtml
{
    public interface IHTMLElementCollection : IEnumerable
    {
        int length { get; }
        object item(object name, object index);
    }

    /// <summary>
    /// Declares only the members the drivers call; IE's interfaces have many more, such as style,
    /// className and getAttribute.
    /// </summary>
    public interface IHTMLElement
    {
        string tagName { get; }
        string id { get; set; }
        string innerText { get; set; }
        string outerText { get; set; }
        string innerHTML { get; set; }
        string outerHTML { get; set; }
        IHTMLElement parentElement { get; }
        object children { get; }
        object all { get; }
        object document { get; }
        void click();
    }

    public interface IHTMLInputElement
    {
        string value { get; set; }
        string name { get; set; }
        IHTMLFormElement form { get; }
    }

    public interface HTMLInputElement : IHTMLElement, IHTMLInputElement
    {
        void focus();
        void setActive();
        void clearAttributes();
    }

    public interface IHTMLFormElement
    {
        void submit();
    }

    public interface IHTMLAnchorElement
    {
        string href { get; set; }
    }

    public interface HTMLAnchorElement : IHTMLElement, IHTMLAnchorElement
    {
    }

    public interface HTMLSelectElement : IHTMLElement
    {
    }

    public interface IHTMLSpanElement
    {
    }

    public interface HTMLFrameBase
    {
    }

    public interface HTMLWindow2
    {
        object execScript(string code, string language);
    }

    public interface IHTMLDocument2
    {
        IHTMLElementCollection all { get; }
        IHTMLElement body { get; }
        IHTMLElement activeElement { get; }
        IHTMLElementCollection links { get; }
        string title { get; }
        object Script { get; }
        HTMLWindow2 parentWindow { get; }
        bool execCommand(string cmdID, bool showUI, object value);
        object open(string url, object name, object features, object replace);
    }

    public interface HTMLDocument : IHTMLDocument2
    {
        IHTMLElement getElementById(string v);
        IHTMLElementCollection getElementsByTagName(string v);
    }

    public interface IHTMLDocument4
    {
        object CreateEventObject(ref object pvarEventObject);
        bool FireEvent(string bstrEventName, ref object pvarEventObject);
    }
}
