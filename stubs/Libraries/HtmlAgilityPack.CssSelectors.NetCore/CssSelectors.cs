// Stands in for HtmlAgilityPack.CssSelectors.NetCore: QuerySelector / QuerySelectorAll over the real
// HtmlAgilityPack DOM, for the selector forms the callers use: compound selectors (tag, .class, #id, in any
// mix) joined by whitespace (descendant) or '>' (child), as CSS reads them. A node's query searches below it.
// GetClassList gives a node's class names.
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;

namespace HtmlAgilityPack.CssSelectors.NetCore
{
    public static class HtmlNodeSelectorExtensions
    {
        public static HtmlNode QuerySelector(this HtmlDocument document, string cssSelector) => document.DocumentNode.QuerySelector(cssSelector);

        public static IList<HtmlNode> QuerySelectorAll(this HtmlDocument document, string cssSelector) => document.DocumentNode.QuerySelectorAll(cssSelector);

        /// <summary>The node's class names (its class attribute split on white space).</summary>
        public static IList<string> GetClassList(this HtmlNode node) =>
            node.GetAttributeValue("class", string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        public static HtmlNode QuerySelector(this HtmlNode node, string cssSelector) => node.QuerySelectorAll(cssSelector).FirstOrDefault();

        public static IList<HtmlNode> QuerySelectorAll(this HtmlNode node, string cssSelector)
        {
            if (node == null)
                throw new ArgumentNullException(nameof(node));
            var steps = Parse(cssSelector);
            return node.Descendants().Where(n => n.NodeType == HtmlNodeType.Element && Matches(n, steps, steps.Count - 1, node)).ToList();
        }

        private sealed class Step
        {
            public string Tag;
            public string Id;
            public List<string> Classes = new List<string>();
            public bool ChildOfPrevious;
        }

        private static List<Step> Parse(string selector)
        {
            var steps = new List<Step>();
            var child = false;
            foreach (var token in selector.Replace(">", " > ").Split(new[] { ' ', '\t', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (token == ">")
                {
                    child = true;
                    continue;
                }
                var step = new Step { ChildOfPrevious = child };
                child = false;
                var i = 0;
                while (i < token.Length)
                {
                    var kind = token[i] == '.' || token[i] == '#' ? token[i] : ' ';
                    if (kind != ' ')
                        i++;
                    var start = i;
                    while (i < token.Length && token[i] != '.' && token[i] != '#')
                        i++;
                    var name = token.Substring(start, i - start);
                    if (kind == '.')
                        step.Classes.Add(name);
                    else if (kind == '#')
                        step.Id = name;
                    else if (name != "*")
                        step.Tag = name.ToLowerInvariant();
                }
                steps.Add(step);
            }
            return steps;
        }

        private static bool MatchesStep(HtmlNode n, Step s) =>
            (s.Tag == null || n.Name == s.Tag)
            && (s.Id == null || n.Id == s.Id)
            && s.Classes.All(c => n.GetClasses().Contains(c));

        /// <summary>Whether the node matches step i, and its ancestors (below the query's root) the steps before.</summary>
        private static bool Matches(HtmlNode n, List<Step> steps, int i, HtmlNode root)
        {
            if (!MatchesStep(n, steps[i]))
                return false;
            if (i == 0)
                return true;
            if (steps[i].ChildOfPrevious)
                return n.ParentNode != null && n.ParentNode != root && Matches(n.ParentNode, steps, i - 1, root);
            for (var a = n.ParentNode; a != null && a != root; a = a.ParentNode)
                if (Matches(a, steps, i - 1, root))
                    return true;
            return false;
        }
    }
}
