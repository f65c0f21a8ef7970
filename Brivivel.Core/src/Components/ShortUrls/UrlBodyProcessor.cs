/*
 * Wraps each http, https or ftp address in a body in an anchor that opens a new window. A body
 * that is empty, or contains none of those scheme prefixes, is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brivivel.Core.Components.ShortUrls
{
    public class UrlBodyProcessor
    {
        public string Process(string body)
        {
            if (string.IsNullOrEmpty(body) || (!body.Contains("http://") && !body.Contains("https://") && !body.Contains("ftp://")))
            {
                return body;
            }


            // A match runs from the scheme until a line break, space, comma, parenthesis, ^, angle
            // bracket, double quote or one of the listed Unicode punctuation marks.
            string pattern = @"(http|ftp|https):\/\/[^(\r\n)^ ^\,^\u3002^\uff1b^\uff0c^\uff1a^\u201c^\u201d^\uff08^\uff09^\u3001^\uff1f^\u300a^\u300b^\<^\>^""]*";
            string cleanText = string.Empty;
            List<string> urls = new List<string>();
            Regex regExp = new Regex(pattern, RegexOptions.Multiline | RegexOptions.Singleline);
            MatchCollection matches = regExp.Matches(body);
            if (matches != null)
            {
                foreach (Match match in matches)
                {
                    if (!string.IsNullOrEmpty(match.Value))
                    {
                        cleanText = match.Value;
                        // urls holds each distinct non-empty match once.
                        if (!string.IsNullOrEmpty(cleanText) && !urls.Contains(cleanText))
                        {
                            urls.Add(cleanText);
                        }
                    }
                }

            }

            body = regExp.Replace(body, m => urls.Contains(m.Value) ? string.Format("<a href=\"{0}\" target=\"_blank\">{0}</a>", m.Value) : m.Value);
            return body;
        }
    }
}
