/*
 * Turns a Tudou page link into a video ParsedMedia record. Album and list-play links with a single
 * path segment are fetched first, then rewritten into two-segment links using the icode value
 * found in the page. A combined pattern then pulls the video code from the link. With a code, the
 * item.info.get API is queried, and its first result fills the title, description, player and
 * thumbnail. The record is then saved through parsedMediaService and returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Brivivel.Core.Components.ParsedMedia.MediaParser
{
    /// <summary>
    /// 土豆视频解析
    /// </summary>
    public class TudouParser : IMediaParser
    {
        /// <summary>
        /// Must be set before Parser is called with a link that yields a video code, because Create
        /// is invoked on it.
        /// </summary>
        public ParsedMediaService parsedMediaService { get; set; }
        public ParsedMedia Parser(string url)
        {
            var appkey = "YOUR_TUDOU_APP_KEY";
            var parsed = ParsedMedia.New();
            parsed.MediaType = Brivivel.Core.Components.Attachments.MediaType.Video;
            // Url keeps the link as passed in, because the rewrites below only change the local
            // url used for matching.
            parsed.Url = url;

            string pattern = @"^http://www.tudou.com/albumplay/(?<specialId>[^/]*?).html";
            Regex reg = new Regex(pattern, RegexOptions.IgnoreCase);
            var match = reg.Match(url);

           var pattern2 = @"^http://www.tudou.com/listplay/(?<specialId>[^/]*?).html";
           Regex reg2 = new Regex(pattern2, RegexOptions.IgnoreCase);
           var match2 = reg2.Match(url);
            // The album form is checked first, so it wins when both match. If the page has no
            // icode value, url stays unchanged and a single-segment link then fails the combined
            // pattern.
            if (match.Success)
            {
                var specialId = match.Groups["specialId"].Value;
                string id=Brivivel.Utilities.HttpCollects.GetHTMLContent(url);
                //专辑视频解析
                string pattern3 = @"icode:\""(?<videoId>[\s\S]*?)\""";
                Regex reg3 = new Regex(pattern3, RegexOptions.IgnoreCase);
                var match3 =reg3.Match(id);
                if (match3.Success) 
                {
                    // For example, albumplay/abc.html whose page holds icode:"xyz" becomes
                    // oplay/abc/xyz.html.
                    url = string.Format("http://www.tudou.com/oplay/{0}/{1}.html", specialId, match3.Groups["videoId"].Value);
                }
            }
            else if (match2.Success)
            {
                var specialId = match2.Groups["specialId"].Value;
                string id = Brivivel.Utilities.HttpCollects.GetHTMLContent(url);
                //列表播放视频解析
                string pattern4 = @"icode:\""(?<videoId>[\s\S]*?)\""";
                Regex reg4 = new Regex(pattern4, RegexOptions.IgnoreCase);
                var match4 = reg4.Match(id);
                if (match4.Success)
                {
                    url = string.Format("http://www.tudou.com/listplay/{0}/{1}.html", specialId, match4.Groups["videoId"].Value);
                }
            }
            List<string> regs = new List<string>();
            regs.Add(@"http://www.tudou.com/albumplay/(?<proId>[\s\S]*?)/(?<videoId>[\s\S]*?).html");
            regs.Add(@"http://www.tudou.com/listplay/(?<proId>[\s\S]*?)/(?<videoId>[\s\S]*?).html");
            regs.Add(@"http://www.tudou.com/oplay/(?<proId>[\s\S]*?)/(?<videoId>[\s\S]*?).html");
            regs.Add(@"http://www.tudou.com/programs/view/(?<videoId>[\s\S]*?)/");
            regs.Add(@"http://www.tudou.com/v/(?<videoId>[\s\S]*?)/&resourceId=(?<resourceId>[\s\S]*?)/v.swf");
            // Every alternative names its code group videoId, so one Groups lookup reads the code
            // whichever form matched.
            string pattern5 = string.Join("|", regs);
            Regex reg5 = new Regex(pattern5, RegexOptions.IgnoreCase);
            var match5 = reg5.Match(url);

            string iid = string.Empty;
            if (match5.Success)
            {
               iid = match5.Groups["videoId"].Value;
            }
            // Without a code nothing is fetched or saved, and the record returns with only
            // MediaType and Url set.
            if (!string.IsNullOrEmpty(iid))
            {
                string html = Brivivel.Utilities.HttpCollects.GetHTMLContent(
                     string.Format("http://api.tudou.com/v3/gw?method=item.info.get&appKey={0}&format=json&itemCodes={1}", appkey, iid));
                if (!string.IsNullOrEmpty(html))
                {
                    dynamic data = new System.Dynamic.ExpandoObject();
                    data = System.Web.Helpers.Json.Decode(html);
                    if (data != null && data.multiResult != null && data.multiResult.results != null && data.multiResult.results.Length > 0)
                    {
                        parsed.Description = data.multiResult.results[0].description;
                        parsed.Name = data.multiResult.results[0].title;
                        parsed.PlayerUrl = data.multiResult.results[0].outerPlayerUrl;
                        parsed.ThumbnailUrl = data.multiResult.results[0].picUrl;
                    }
                }
                // The record is saved even when the API reply is empty or has no results, which
                // leaves the descriptive fields unset.
                parsedMediaService.Create(parsed);
            }
           
            return parsed;
        }

        public string Keyword
        {
            get { return "tudou"; }
        }
    }
}
