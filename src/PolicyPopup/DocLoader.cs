/*
 * Downloads an HTML policy document, or reads a cached copy when the request fails, and turns a
 * small HTML subset styled by CSS classes into Unity rich text split into a header line and a
 * body. Init starts MainRoutine, which hands the text to Parse. Parse cuts out the target div,
 * reads its style block with CssData, then ParseLevelMain, ParseParagraph and ParseList recurse
 * through the markup. Link targets are queued while their text is colored, and FeedHyperText pairs
 * each colored run with its queued target. A link in the first top-level element instead restarts
 * loading from its target.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

namespace PolicyPopup
{


public class DocLoader : MonoBehaviour
{
    #region Technical Char Constants
    private const char NEWLINE = '\n';
    private const char TAB = '\t';
    private const char QUOTE = '"';
    #endregion

    private string textUrl;
    private Color hyperlinkColor;
    private HypertextContainer hrefContainer;

    private CssData cssData;
    /// <summary>
    /// Id of the div whose contents are parsed. ParseLevelMain can replace it during a redirect,
    /// and Init does not reset it, so later loads read the div with the replaced id.
    /// </summary>
    private string DIV_ID = "contents";
    /// <summary>
    /// True only while the first top-level element is parsed. A link with an href seen then sets
    /// isRedirect and redirectUrl instead of becoming a clickable link.
    /// </summary>
    private bool isFirstLine;
    private bool isRedirect;
    private string redirectUrl;

    private string m_openHrefColorTag;
    private string OpenHrefColorTag
    {
        get
        {
            // Built once per color. Init clears the cache so that a new hyperlinkColor takes
            // effect.
            if (string.IsNullOrEmpty(m_openHrefColorTag))
            {
                Color32 col = hyperlinkColor;
                // Each channel is written as two hex digits in RGBA order, so opaque pure blue
                // gives "<color=#0000FFFF>". FeedHyperText searches for this exact string, so it
                // must stay identical for every link.
                m_openHrefColorTag = "<color=" + string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", col.r, col.g, col.b, col.a) + ">";
            }
            return m_openHrefColorTag;
        }
    }

    private string m_closeHrefColorTag;
    private string CloseHrefColorTag
    {
        get
        {
            if (string.IsNullOrEmpty(m_closeHrefColorTag))
            {
                m_closeHrefColorTag = "</color>";
            }
            return m_closeHrefColorTag;
        }
    }

    /// <summary>
    /// Filled in document order by ParseParagraph and emptied in the same order by FeedHyperText,
    /// so the Nth queued target belongs to the Nth colored run.
    /// </summary>
    private Queue<string> hrefValues;

    /// <summary>
    /// Null while a load is running, true after a successful parse, and false after a network
    /// failure with no cache, a wrong or unknown tag, or a text without a newline.
    /// </summary>
    public bool? Result { get; private set; }
    public string LoadedHeader { get; private set; }

    public string LoadedText { get; private set; }

    public void Init(string textUrl, Color hyperlinkColor, HypertextContainer hrefContainer)
    {
        const bool DEFAULT = true;

        this.textUrl = textUrl;
        this.hyperlinkColor = hyperlinkColor;
        this.hrefContainer = hrefContainer;
        m_openHrefColorTag = null;

        // The test is true when Result is null or false, so a reload starts unless the last load
        // succeeded. After a success, Init only stores the new arguments.
        if (Result != DEFAULT || Result == null)
        {
            Result = null;
			
            StartCoroutine(MainRoutine());
        }
    }

    private IEnumerator MainRoutine()
    {
		// The yield suspends the coroutine until the request finishes with either text or an
		// error.
		WWW webRequest = new WWW(textUrl);

        yield return webRequest;

        if (!string.IsNullOrEmpty(webRequest.error))
        {
            LogWebRequestError(webRequest.error);

            // When the request fails, the cached policy text is parsed in its place, and Result is
            // false only when no cache exists.
            if (PolicyTextCache.Instance != null && PolicyTextCache.Instance.HasData)
            {
                Parse(PolicyTextCache.Instance.Read());
            }
            else
            {
                Debug.LogError("Policy Text Cache NOT FOUND.");
                Result = false;
            }
        }
        else
        {
            Parse(webRequest.text);
        }
    }

    private void Parse(string htmlText)
    {
        //Get container (DIV)
        Tag divStartTag = Tag.Create(0, Tag.DIV, Parameter.Create(Parameter.ID, this.DIV_ID));
        // htmlText is cut past the div by InsideTag, but only the returned inner markup is used
        // from here on.
        string divContent = InsideTag(ref htmlText, divStartTag);

        //Get styles (<style>)
        Tag styleStartTag = Tag.Next(divContent);
        Tag mustHaveStyleStartTag = Tag.Create(0, Tag.STYLE, Parameter.CssStyleParameter);
        // Tag equality also compares parameters in order, so the div must open with exactly <style
        // type="text/css">. Any other first tag fails the load before CSS parsing.
        if (styleStartTag != mustHaveStyleStartTag)
        {
            ErrorWrongTag(mustHaveStyleStartTag, styleStartTag);
            Result = false;
            return;
        }
        string styleContent = InsideTag(ref divContent, styleStartTag);
        cssData = CssData.Parse(styleContent);

        //Other content
        this.hrefValues = new Queue<string>();
        // ParseLevelMain needs cssData and a fresh hrefValues queue, so both are set up just
        // before it runs.
        string res = ParseLevelMain(ref divContent);
        if (this.isRedirect)
        {
            // A redirect abandons this document. Any running load coroutine is stopped, and Init
            // starts loading the redirect target. Result is not true at this point, so Init does
            // reload.
            this.StopAllCoroutines();
            this.Init(this.redirectUrl, this.hyperlinkColor, this.hrefContainer);
            return;
        }

        // Entities are decoded only after the markup has been walked, so an encoded angle bracket
        // in the text never reaches Tag.Next as a tag.
        res = WebUtility.HtmlDecode(res);
        // Turns the escaped bullet and subscript sequences, which arrive through CSS content
        // substitutions, into their characters.
        res = ReplaceSpecialChars(res);

        // The header is the text before the first newline. For "Title\nBody", firstEnter is 5, the
        // header is "Title" and the body is "Body".
        int firstEnter = res.IndexOf(NEWLINE);
        if (firstEnter < 0)
        {
            // A header with no text fails to load, as the view would show it.
            Result = false;
            return;
        }

        string finalText = res.Substring(firstEnter + 1);
        // The container receives positions inside finalText, the body without the header line, and
        // those positions count the color tags themselves.
        FeedHyperText(finalText);

        this.LoadedHeader = res.Substring(0, firstEnter);
        this.LoadedText = finalText;
        // Keeps a false set by an unknown tag during parsing. In that case the header and text are
        // still stored, but Result reports failure.
        Result = Result ?? true;
    }

    private string ParseLevelMain(ref string content)
    {
        string text = string.Empty;

        isFirstLine = true;
        isRedirect = false;
        // The loop ends because each branch removes the handled element from content through
        // InsideTag, and the failing branch breaks.
        for (Tag tag = Tag.Next(content); tag != null; tag = Tag.Next(content))
        {
            //multiline text can have structure,
            //so we should consider paragraph like one line
            //without NEW LINE at the end
            if (tag.name == Tag.PARAGRAPH)
            {
                text += ParseParagraph(InsideTag(ref content, tag), new Tag[] { tag });
                text += NEWLINE;
            }
            else if (tag.name == Tag.LIST) //list is processed like series of paragraph
            {
                text += ParseList(InsideTag(ref content, tag), new Tag[] { tag });
            }
            else
            {
                ErrorUnknownTag(tag);
                Result = false;
                break;
            }

            isFirstLine = false;
            // After a redirect link, an optional next paragraph of the form <p><span>id</span></p>
            // names the div to read in the redirected document. A blank id keeps the current
            // DIV_ID.
            if (isRedirect)
            {
                Tag p = Tag.Next(content);
                if (p != null && p.name == Tag.PARAGRAPH)
                {
                    string pContent = InsideTag(ref content, p);
                    Tag span = Tag.Next(pContent);
                    if (span != null && span.name == Tag.SPAN)
                    {
                        string id = InsideTag(ref pContent, span);
                        if (!string.IsNullOrEmpty(id) && !string.IsNullOrWhiteSpace(id))
                        {
                            DIV_ID = id;
                        }
                    }
                }
                break;
            }
        }

        // Paragraphs append a newline, so the trailing ones are trimmed and the text ends at the
        // last line.
        return text.TrimEnd(NEWLINE);
    }

    private string ParseParagraph(string content, IEnumerable<Tag> parents)
    {
        //no deeper content
        if (Tag.Next(content) == null)
        {
            // A leaf with no child tags gets the bold or italic tags chosen by the classes of all
            // its ancestors, collected in parents.
            return DecorateByCss(content, parents);
        }

        // Once a paragraph has child tags, only text inside those tags is kept, because InsideTag
        // drops whatever comes before each tag and the loop drops any text after the last one.
        string paragraph = string.Empty;
        for (Tag tag = Tag.Next(content); tag != null; tag = Tag.Next(content))
        {
            if (tag.name == Tag.SPAN)
            {
                paragraph += ParseParagraph
                (
                    InsideTag(ref content, tag),
                    parents.Concat(new Tag[] { tag })
                );
            }
            else if (tag.name == Tag.HYPERLINK)
            {
                string text = ParseParagraph
                (
                    InsideTag(ref content, tag),
                    parents.Concat(new Tag[] { tag })
                );

                Parameter href = tag.parameters.FirstOrDefault(p => p.name == Parameter.HREF);
                if (href != null)
                {
                    if (isFirstLine) //first line with href define the redirect link to appropriate localized privacy policy
                    {
                        isRedirect = true;
                        redirectUrl = WebUtility.HtmlDecode(href.value);
                        // The break ends this paragraph, and ParseLevelMain sees isRedirect and
                        // stops reading further elements.
                        break;
                    }
                    else //other links are usual external hyperlinks
                    {
                        hrefValues.Enqueue(WebUtility.HtmlDecode(href.value));
                        // Only links with an href are colored and queued, so every color-tagged
                        // run has a matching entry in hrefValues.
                        paragraph += AddHrefColorTag(text);
                    }
                }
                else
                {
                    paragraph += text;
                }
            }
            else
            {
                ErrorUnknownTag(tag);
                Result = false;
                break;
            }
        }

        return paragraph;
    }

    private string ParseList(string content, IEnumerable<Tag> parents)
    {
        // A CSS rule such as .c>li:before{content:"\0025cf"} gives an li under class c the prefix
        // \0025cf, which ReplaceSpecialChars later turns into a bullet. A non-empty prefix is
        // indented with a tab.
        string list = CheckForSubstitution(parents).Trim(QUOTE);
        if (list != string.Empty)
        {
            list = TAB + list;
        }

        //no deeper content
        if (Tag.Next(content) == null)
        {
            return list + DecorateByCss(content, parents);
        }

        for (Tag tag = Tag.Next(content); tag != null; tag = Tag.Next(content))
        {
            if (tag.name == Tag.LIST_ITEM)
            {
                list += ParseList
                (
                    InsideTag(ref content, tag),
                    parents.Concat(new Tag[] { tag })
                );
                // Each list item ends with its own newline. ParseLevelMain adds none after a list.
                list += NEWLINE;
            }
            else if (tag.name == Tag.SPAN)
            {
                list += ParseParagraph
                (
                    InsideTag(ref content, tag),
                    parents.Concat(new Tag[] { tag })
                );
            }
            else
            {
                ErrorUnknownTag(tag);
                Result = false;
                break;
            }
        }

        return list;
    }

    private string InsideTag(ref string content, Tag tag)
    {
        Tag endTag = Tag.Create(1, tag.name);
		
        // The tag is found by its serialized text, so the source must write it exactly as Tag's
        // string form. For content <p class="a">Hi</p><p>x</p>, tagIndex is 13, the closing </p>
        // is at 15, content becomes <p>x</p>, and "Hi" is returned.
        int tagIndex = content.IndexOf(tag) + tag.Length;
        // The first closing tag of the same name after the opening tag ends the element.
        int endTagIndex = content.IndexOf(endTag, tagIndex);
        int fullTagEndIndex = endTagIndex + endTag.Length;
		
        string tagContentWithTagsAndCleanup = content.Substring(0, fullTagEndIndex);
        content = content.Substring(fullTagEndIndex);
		
        return tagContentWithTagsAndCleanup.Substring(tagIndex, endTagIndex - tagIndex);
    }

    private string CheckForSubstitution(IEnumerable<Tag> parents)
    {
        var classNames = parents.SelectMany(tag => tag.parameters)
                                .Where(p => p.name == Parameter.CLASS)
                                .Select(p => p.value);

        // Joining and re-splitting separates multi-class values, so class="a b" on a span inside
        // class="c" yields the selector list c, a, b.
        var classSelector = string.Join(" ", classNames).Split(' ');

        // Only the innermost tag name counts, so an li substitution is not applied to the ul
        // around it.
        return cssData.GetSubstitition(classSelector, parents.Select(t => t.name).Last());
    }

    private string DecorateByCss(string content, IEnumerable<Tag> parents)
    {
        var classNames = parents.SelectMany(tag => tag.parameters)
                                .Where(p => p.name == Parameter.CLASS)
                                .Select(p => p.value);

        var classSelector = string.Join(" ", classNames).Split(' ');

        List<Tuple<string, string>> rightTags = cssData.GetRighTextTags(classSelector);

        // Each tag pair wraps the result of the previous one, so pairs added later end up
        // outermost.
        foreach (Tuple<string, string> rt in rightTags)
        {
            content = rt.Item1 + content + rt.Item2;
        }

        return content;
    }

    private string AddHrefColorTag(string content)
    {
        return OpenHrefColorTag + content + CloseHrefColorTag;
    }

    private void FeedHyperText(string finalText)
    {
        hrefContainer.ResetHrefs();

        int tagStart = 0;
        // For the body "See <color=#0000FFFF>here</color>", the open tag is at 4, the close tag
        // ends at 33, and the container gets the range 4 to 32, the last index of </color>.
        int tagIndex = finalText.IndexOf(OpenHrefColorTag, tagStart);

        while (tagIndex >= 0)
        {
            int tagEndIndex = finalText.IndexOf(CloseHrefColorTag, tagIndex) + CloseHrefColorTag.Length;
            // Dequeuing in scan order relies on hrefValues holding exactly one target per colored
            // run, in document order.
            string href = hrefValues.Dequeue();
            hrefContainer.AddHref(tagIndex, tagEndIndex - 1, href);

            tagStart = tagEndIndex;
            tagIndex = finalText.IndexOf(OpenHrefColorTag, tagStart);
        }
    }

    private string ReplaceSpecialChars(string input)
    {
        // The literal backslash sequences come from CSS content values, which are not decoded by
        // HtmlDecode.
        return input.Replace("\\0025cf", "●").Replace("\\00208b", "₋");
    }

    private void LogWebRequestError(string errorText)
    {
        Debug.Log("WWW Error: " + errorText);
    }

    private void ErrorWrongTag(Tag expected, Tag encounter)
    {
        Debug.LogError("Wrong Tag! Expected: <b>" + expected + "</b>; found: <b>" + encounter + "</b>");
    }

    private void ErrorUnknownTag(Tag encounter)
    {
        Debug.LogError("Unknown Tag: <b>" + encounter + "</b>");
    }

    [Serializable]
    public class Parameter
    {
        public const string ID = "id";
        public const string TYPE = "type";
        public const string CLASS = "class";
        public const string HREF = "href";

        public string name;
        public string value;

        private Parameter(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public static Parameter Create(string name, string value)
        {
            return new Parameter(name, value);
        }

        public static Parameter CssStyleParameter
        {
            get
            {
                return Create(TYPE, "text/css");
            }
        }

        #region Boilerplates
        public override bool Equals(object obj)
        {
            Type type = GetType();
            // Only objects of exactly type Parameter compare equal, and subclasses never do.
            bool typesAreCorrect = obj != null && type == obj.GetType() && type == typeof(Parameter);
            if (!typesAreCorrect)
            {
                return false;
            }

            Parameter other = (Parameter)obj;
            return name == other.name && value == other.value;
        }

        public override int GetHashCode()
        {
            const int P = 31;
            int hash = 0;
            // Hashing name and value matches Equals, which lets the Union in CssData.Parse remove
            // exact duplicate declarations.
            hash = hash * P + name.GetHashCode();
            hash = hash * P + value.GetHashCode();
            return hash;
        }

        public static bool operator ==(Parameter x, Parameter y)
        {
            // Two nulls are equal, one null is unequal, and otherwise Equals decides. The casts to
            // object avoid calling this operator recursively.
            return ((object)x == null && (object)y == null) || ((object)x != null && (object)y != null && x.Equals(y));
        }

        public static bool operator !=(Parameter x, Parameter y)
        {
            return !(x == y);
        }
        #endregion
    }

    public class Tag
    {
        private const char TAG_OPEN = '<';
        private const char TAG_SLASH = '/';
        private const char TAG_CLOSE = '>';
        private const char SPACE = ' ';
        private const char EQ = '=';
        private const char QUOTE = '"';

        public const string DIV = "div";
        public const string STYLE = "style";
        public const string PARAGRAPH = "p";
        public const string SPAN = "span";
        public const string HYPERLINK = "a";
        public const string LIST = "ul";
        public const string LIST_ITEM = "li";

        public bool isEnd;
        public string name;
        public List<Parameter> parameters;

        /// <summary>
        /// startEnd01 is 1 for a closing tag and any other value for an opening tag.
        /// </summary>
        private Tag(int startEnd01, string name, params Parameter[] parameters)
        {
            this.isEnd = startEnd01 == 1;
            this.name = name;
            this.parameters = new List<Parameter>(parameters);
        }

        public int Length
        {
            // The length of the serialized form is what InsideTag uses to skip over the tag text.
            get { return ((string)this).Length; }
        }

        public static Tag Create(int startEnd01, string name, params Parameter[] parameters)
        {
            return new Tag(startEnd01, name, parameters);
        }

        public static Tag Next(string input)
        {
            // Reads the first tag in input without consuming it. Callers advance the input through
            // InsideTag.
            int tagStart = input.IndexOf(TAG_OPEN);
            if (tagStart < 0)
            {
                return null;
            }

            int tagEnd = input.IndexOf(TAG_CLOSE, tagStart);

            // fullStr is the text between the angle brackets. A closing tag read here keeps its
            // slash in the name, because isEnd is never set by Next.
            string fullStr = input.Substring(tagStart + 1, tagEnd - (tagStart + 1));

            int nameEnd = fullStr.IndexOf(SPACE);
            if (nameEnd < 0)
            {
                // Without a space the whole inner text is the name, and the tag has no parameters.
                return Create(0, fullStr);
            }
            string name = fullStr.Substring(0, nameEnd);
            fullStr = fullStr.Substring(nameEnd);

            List<Parameter> parameters = new List<Parameter>();
            fullStr = fullStr.Trim();
            // For href="x.html" class="l", the equals sign is at 4, the quotes are at 5 and 12,
            // pQuoteE is 13, the value "x.html" is unquoted, and the loop continues with
            // class="l".
            while (fullStr.Length > 0)
            {
                int pEq = fullStr.IndexOf(EQ);
                int pQuoteS = fullStr.IndexOf(QUOTE, pEq + 1);
                // pQuoteE points just past the closing quote, or is -1 when the value is unquoted.
                int pQuoteE = pQuoteS < 0 ? -1 : fullStr.IndexOf(QUOTE, pQuoteS + 1) + 1;

                string pName = fullStr.Substring(0, pEq);

                string pValue;
                if (pQuoteE < 0)
                {
                    pValue = fullStr.Substring(pEq + 1);
                }
                else
                {
                    pValue = fullStr.Substring(pEq + 1, pQuoteE - (pEq + 1));
                }
                pValue = pValue.Trim(QUOTE);

                parameters.Add(Parameter.Create(pName, pValue));

                // An unquoted value took the rest of the text, so no further parameters are read.
                if (pQuoteE < 0)
                {
                    break;
                }

                fullStr = fullStr.Substring(pQuoteE);
                fullStr = fullStr.Trim();
            }

            return Create(0, name, parameters.ToArray());
        }

        #region Boilerplates
        public override bool Equals(object obj)
        {
            Type type = GetType();
            bool typesAreCorrect = obj != null && type == obj.GetType() && type == typeof(Tag);
            if (!typesAreCorrect)
            {
                return false;
            }

            Tag other = (Tag)obj;
            // Tags match only when their end flag, name and parameters all agree, with parameters
            // compared pairwise in order.
            return isEnd == other.isEnd && name == other.name
                && parameters.Count == other.parameters.Count
                && parameters.Zip(other.parameters, (x, y) => x == y).All(b => b);
        }

        public override int GetHashCode()
        {
            // Derived only from the name and the end flag, both of which Equals requires to match,
            // so equal tags hash alike.
            int hash = name.GetHashCode();
            return isEnd ? ~hash : hash;
        }

        public override string ToString()
        {
            return (string)this;
        }

        public static bool operator ==(Tag x, Tag y)
        {
            return ((object)x == null && (object)y == null) || ((object)x != null && (object)y != null && x.Equals(y));
        }

        public static bool operator !=(Tag x, Tag y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Produces &lt;name a="v"&gt; or &lt;/name&gt;, always with double quotes and single
        /// spaces. This is the form InsideTag searches for.
        /// </summary>
        public static implicit operator string(Tag tag)
        {
            const char TAG_OPEN = '<';
            const char TAG_SLASH = '/';
            const char TAG_CLOSE = '>';
            const char SPACE = ' ';
            const char EQ = '=';
            const char QUOTE = '"';

            string s = string.Empty + TAG_OPEN;
            if (tag.isEnd)
            {
                s += TAG_SLASH;
            }
            s += tag.name;
            foreach (Parameter p in tag.parameters)
            {
                s += SPACE + p.name + EQ + QUOTE + p.value + QUOTE;
            }
            s += TAG_CLOSE;

            return s;
        }
        #endregion
    }

    [Serializable]
    public class CssData
    {
        private enum Decoration
        {
            Bold,
            Italic
        }

        /// <summary>
        /// The three maps share the Decoration key: CSS property name, the exact value that turns
        /// the decoration on, and the rich-text tag pair to apply.
        /// </summary>
        private static readonly Dictionary<Decoration, string> decorationNames = new Dictionary<Decoration, string>()
        {
            { Decoration.Bold, "font-weight" },
            { Decoration.Italic, "font-style" }
        };

        private static readonly Dictionary<Decoration, string> decorationValues = new Dictionary<Decoration, string>()
        {
            { Decoration.Bold, "700" },
            { Decoration.Italic, "italic" }
        };

        private static readonly Dictionary<Decoration, Tuple<string, string>> decorationTags = new Dictionary<Decoration, Tuple<string, string>>()
        {
            { Decoration.Bold, new Tuple<string, string>("<b>", "</b>") },
            { Decoration.Italic, new Tuple<string, string>("<i>", "</i>") }
        };

        [Serializable]
        public class Unit
        {
            private const char DOT = '.';
            private const char BR_OPEN = '{';
            private const char BR_CLOSE = '}';
            private const char COLON = ':';
            private const char SEMICOLON = ';';
            private const char NAME_EXT = '>';

            public string name;
            public Parameter substitute;
            public List<Parameter> parameters;

            private Unit(string name, Parameter substitute, List<Parameter> parameters)
            {
                this.name = name;
                this.substitute = substitute;
                this.parameters = parameters;
            }

            public bool IsCorrect
            {
                // True when the selector has no brace. Parse drops a unit whose selector picked
                // one up, as when the dot found lies outside a selector.
                get { return !(name.IndexOfAny(new char[] { BR_OPEN, BR_CLOSE }) + 1 > 0); }
            }

            /// <summary>
            /// Eats input from the beginning, line by line in the format 'selector{key1: value1; key2: value2}'.
            /// </summary>
            /// <returns>Unit if found</returns>
            /// <param name="rawText">Raw text.</param>
            public static CssData.Unit Next(ref string rawText)
            {
                // A rule is read from the first dot, then the first brace after it, then the
                // closing brace after that. A missing piece returns null, which ends Parse.
                int selectorStart = rawText.IndexOf(DOT);
                if (selectorStart < 0)
                {
                    return null;
                }

                int selectorEnd = rawText.IndexOf(BR_OPEN, selectorStart);
                if (selectorEnd < 0)
                {
                    return null;
                }

                int cssContentEnd = rawText.IndexOf(BR_CLOSE, selectorEnd);
                if (cssContentEnd < 0)
                {
                    return null;
                }

                // The selector is not trimmed, so ".c {" yields "c " and will not match class c.
                string selector = rawText.Substring(selectorStart + 1, selectorEnd - (selectorStart + 1));

                Parameter substitute;
                // For .c>li:before, the selector becomes c and the substitute is li with value
                // before. GetSubstitition matches the substitute name against the innermost tag
                // name.
                int subSelectorIndex = selector.IndexOf(NAME_EXT);
                if (subSelectorIndex < 0)
                {
                    substitute = null;
                }
                else
                {
                    string subSelector = selector.Substring(subSelectorIndex + 1);
                    int subSelectorDelimeter = subSelector.IndexOf(COLON);
                    if (subSelectorDelimeter < 0)
                    {
                        ErrorCss(selector, subSelector);
                    }
                    substitute = subSelectorDelimeter < 0 ? null : Parameter.Create(subSelector.Substring(0, subSelectorDelimeter), subSelector.Substring(subSelectorDelimeter + 1));
                    selector = selector.Substring(0, subSelectorIndex);
                }

                // Declarations are split at semicolons and each at its first colon. Blank pieces
                // are skipped silently, and other pieces without a colon are logged.
                string[] cssContent = rawText.Substring(selectorEnd + 1, cssContentEnd - (selectorEnd + 1)).Split(SEMICOLON);
                List<Parameter> parameters = new List<Parameter>();
                foreach (string cc in cssContent)
                {
                    int delimeter = cc.IndexOf(COLON);
                    if (delimeter < 0)
                    {
                        if (!string.IsNullOrWhiteSpace(cc))
                        {
                            ErrorCss(selector, cc);
                        }
                        continue;
                    }
                    Parameter param = Parameter.Create(cc.Substring(0, delimeter).Trim(), cc.Substring(delimeter + 1).Trim());
                    parameters.Add(param);
                }

                // Consumes the text through the closing brace so the next call reads the following
                // rule.
                rawText = rawText.Substring(cssContentEnd + 1);
                return new Unit(selector, substitute, parameters);
            }

            private static void ErrorCss(string encounter, string question)
            {
                Debug.LogError("CSS cannot parse <b>" + encounter + "</b> (<b>" + question + "</b>)");
            }
        }

        public List<Unit> units;

        private const string SUBSTITUTE_PARAM_NAME = "content";

        /// <summary>
        /// Parse CSS but do not check whether contents of CSS matches names in HTML
        /// </summary>
        public static CssData Parse(string rawText)
        {
            CssData result = new CssData();
            result.units = new List<Unit>();

            CssData.Unit unit = CssData.Unit.Next(ref rawText);
            while (unit != null)
            {
                if (unit.IsCorrect)
                {
                    // Rules with the same selector are merged. The first non-null substitute is
                    // kept, and the parameters are combined.
                    Unit existingUnit = result.units.FirstOrDefault(u => u.name == unit.name);
                    if (existingUnit == null)
                    {
                        result.units.Add(unit);
                    }
                    else
                    {
                        if (existingUnit.substitute == null)
                        {
                            existingUnit.substitute = unit.substitute;
                        }
                        // Union keeps the earlier declarations first and drops exact duplicates,
                        // so a later value for the same property comes last and wins in
                        // GetRighTextTags.
                        existingUnit.parameters = existingUnit.parameters.Union(unit.parameters).ToList();
                    }
                }
                unit = CssData.Unit.Next(ref rawText);
            }

            return result;
        }

        public List<Tuple<string, string>> GetRighTextTags(IEnumerable<string> unitNames)
        {
            // Class names without a rule are ignored, and declarations are gathered in class
            // order.
            var considered = unitNames.Select(n => units.FirstOrDefault(u => u.name == n)).Where(u => u != null);
            var extracted = considered.SelectMany(u => u.parameters);

            List<Tuple<string, string>> result = new List<Tuple<string, string>>();
            foreach (var decorType in decorationTags)
            {
                // The last declaration of a property wins. With classes c1 then c2, where c1 sets
                // font-weight 700 and c2 sets it to 400, no bold is applied. Only the exact value
                // "700" counts as bold.
                var decoration = extracted.LastOrDefault(p => p.name == decorationNames[decorType.Key]);
                if (decoration != null && decoration.value == decorationValues[decorType.Key])
                {
                    result.Add(decorType.Value);
                }
            }

            return result;
        }

        public string GetSubstitition(IEnumerable<string> unitNames, string tagName)
        {
            var considered = unitNames.Select(n => units.FirstOrDefault(u => u.name == n)).Where(u => u != null && u.substitute != null);
            // Among matching rules, the one for the last listed class whose substitute targets
            // tagName is used.
            var target = considered.LastOrDefault(u => tagName == u.substitute.name); //SOME CSS UNIT COULD AFFECT SEVERAL TAGS

            // Returns empty when no rule applies or the rule has no content declaration. ParseList
            // then adds no prefix.
            if (target == null || !target.parameters.Any(p => p.name == SUBSTITUTE_PARAM_NAME))
            {
                return string.Empty;
            }

            return target.parameters.First(p => p.name == SUBSTITUTE_PARAM_NAME).value;
        }
    }
}
}
