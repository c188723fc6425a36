// Stands in for mshtml, the document object model of the page a folder's home page shows in
// Outlook: a document is its HTML text; an element is found by id, without regard to case as
// Internet Explorer does, and setting its outerHTML replaces it in the text.
using System;

namespace mshtml
{
    public interface IHTMLElement
    {
        string outerHTML { get; set; }
    }

    public interface DispHTMLDocument
    {
        IHTMLElement getElementById(string v);
    }

    public interface HTMLDocument : DispHTMLDocument
    {
    }

    public class HTMLDocumentClass : HTMLDocument
    {
        internal string html = "";

        public void write(params object[] psarray)
        {
            html += string.Concat(psarray);
        }

        public IHTMLElement documentElement
        {
            get { return new Element(this, html.IndexOf('<')); }
        }

        public IHTMLElement getElementById(string v)
        {
            int at = html.IndexOf(" id=\"" + v + "\"", StringComparison.OrdinalIgnoreCase);
            return at < 0 ? null : new Element(this, html.LastIndexOf('<', at));
        }

        sealed class Element : IHTMLElement
        {
            readonly HTMLDocumentClass document;
            readonly int start;

            public Element(HTMLDocumentClass document, int start)
            {
                this.document = document;
                this.start = start;
            }

            /// <summary>Where the element ends: after the end tag that closes its start tag.</summary>
            int End()
            {
                string html = document.html;
                int nameEnd = html.IndexOfAny(new[] { ' ', '>' }, start);
                string open = html.Substring(start, nameEnd - start), close = "</" + open.Substring(1) + ">";
                int depth = 0, at = start;
                do
                {
                    int nextOpen = html.IndexOf(open, at + 1, StringComparison.OrdinalIgnoreCase);
                    int nextClose = html.IndexOf(close, at + 1, StringComparison.OrdinalIgnoreCase);
                    if (nextClose < 0)
                        return html.Length;
                    bool opens = nextOpen >= 0 && nextOpen < nextClose;
                    at = opens ? nextOpen : nextClose;
                    depth += opens ? 1 : -1;
                } while (depth >= 0);
                return at + close.Length;
            }

            public string outerHTML
            {
                get { return document.html.Substring(start, End() - start); }
                set { document.html = document.html.Substring(0, start) + value + document.html.Substring(End()); }
            }
        }
    }
}
