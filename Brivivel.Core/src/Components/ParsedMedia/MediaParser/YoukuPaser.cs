/*
 * Turns a Youku video URL into a ParsedMedia record. It first rewrites playlist and player-SWF
 * URLs into the v_show page form. For a v_show URL it then derives a player URL, fetches the page,
 * scrapes the title, screenshot and description, and saves the record through parsedMediaService.
 * The three patterns run in order, and each rewrites url for the next one. A URL that matches none
 * is returned with MediaType and Url set here and nothing saved.
 */
using System;
using System.Collections.Generic;
using Brivivel.Core.Components.Attachments;
using System.Text.RegularExpressions;
using Brivivel.Utilities;
using Brivivel.Core.Components.ParsedMedia;

namespace Brivivel.Core.Components.ParsedMedia.MediaParser
{
    public class YoukuPaser : IMediaParser
    {
         public ParsedMediaService parsedMediaService
         {
             get;
             set;
         }

         public Components.ParsedMedia.ParsedMedia Parser(string url)
         {
             Components.ParsedMedia.ParsedMedia parseMedia = Components.ParsedMedia.ParsedMedia.New();
             parseMedia.MediaType = Brivivel.Core.Components.Attachments.MediaType.Video;
             // Recorded before any rewriting, so Url keeps the caller's address even when url is
             // normalized below.
             parseMedia.Url = url;
             string pattern = @"^http://v.youku.com/v_playlist/f(?<videoid>[a-zA-Z\d=]+).html$";
             Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
             Match match = reg.Match(url);
             if (match.Success)
             {
                 // Fetches the playlist page. The id in its videoId2 script variable becomes a
                 // v_show URL, so the third pattern picks it up.
                 string s = HttpCollects.GetHTMLContent(url, "var videoId2= '(?<videoId>[a-zA-Z0-9]+)';");
                 Regex r = new Regex("var videoId2= '(?<videoId>[a-zA-Z0-9]+)';", RegexOptions.IgnoreCase);
                 Match m = r.Match(s);
                 if (m.Success)
                 {
                     url = string.Format(@"http://v.youku.com/v_show/id_{0}.html", m.Groups["videoId"].Value); 
                 }
             }


             pattern = @"^http://player.youku.com/player.php/sid/(?<videoId>[a-zA-Z\d=]+)/v.swf$";
             reg = new Regex(pattern, RegexOptions.IgnoreCase);
             match = reg.Match(url);
             if (match.Success)
             {
                 url = string.Format(@"http://v.youku.com/v_show/id_{0}.html", match.Groups["videoId"].Value); 
             }

             // Anchored only at the start, so text after .html still matches.
             pattern = @"^http://v.youku.com/v_show/id_(?<videoId>[a-zA-Z\d=]+).html";
             reg = new Regex(pattern, RegexOptions.IgnoreCase);
             match = reg.Match(url);
             if (match.Success)
             {
                 // Cuts url at the first ".html", found case-insensitively through ToLower, so the
                 // page fetch uses the address without that suffix or anything after it.
                 url = url.Remove(url.ToLower().IndexOf(".html"));
                 // The id is followed by &isAutoPlay=true ahead of /v.swf.
                 parseMedia.PlayerUrl = string.Format(@"http://player.youku.com/player.php/sid/{0}&isAutoPlay=true/v.swf",match.Groups["videoId"].Value);
                 string data = HttpCollects.GetHTMLContent(url, @"&screenshot=(?<img>[\s\S]*?)""");
                 string pat = @"<h1 class=""title"">(?<title>[\s\S]*?)</h1>";
                 reg = new Regex(pat, RegexOptions.IgnoreCase);
                 match = reg.Match(data);
                 if (match.Success)
                 {
                     parseMedia.Name =HtmlUtility.StripHtml(match.Groups["title"].Value, true, false);
                     if (!string.IsNullOrEmpty(parseMedia.Name))
                     {
                         // Line breaks, tabs and every space are removed, so a multi-word title is
                         // run together before StringUtility.Trim applies its limit of 30.
                         parseMedia.Name = parseMedia.Name.Replace("\r\n", string.Empty).Replace("\t", string.Empty).Replace(" ",string.Empty);
                     }
                     parseMedia.Name = StringUtility.Trim(parseMedia.Name, 30);
                 }


                 // The screenshot address is the shortest text between &screenshot= and the next
                 // double quote.
                 pat = "&screenshot=(?<img>[\\s\\S]*?)\"";
                 reg = new Regex(pat, RegexOptions.IgnoreCase);
                 match = reg.Match(data);
                 if (match.Success)
                 {
                     parseMedia.ThumbnailUrl = match.Groups["img"].Value;
                 }
                 parseMedia.Description = HttpCollects.GetDescription(data, true);
                 // Saving happens only on this v_show path.
                 parsedMediaService.Create(parseMedia);
             }
             return parseMedia;
         }

         public string Keyword
         {
             get
             {
                 return "youku";
             }
         }
    }
}
