/*
 * Builds a video ParsedMedia record from a Sohu page URL, giving it a Flash player URL and, when
 * the Sohu JSON API returns data, a name, description and thumbnail. Parser first rewrites a
 * "/u/pw/" URL to a "/u/vw/" URL using the vid found in that page's HTML. It then takes one of two
 * paths: tv.sohu.com ".shtml" pages, or my.tv.sohu.com "/u/pw/" or "/u/vw/" URLs. A record is
 * stored through parsedMediaService only on those paths, so that property must be set before
 * Parser is called with such URLs.
 */
using Brivivel.Utilities;
using System;
using System.Text.RegularExpressions;
using System.Web.Helpers;

namespace Brivivel.Core.Components.ParsedMedia.MediaParser
{
    public class SohuParser : IMediaParser
    {
        /// <summary>
        /// Must be assigned before Parser handles a matching URL, because both branches call Create
        /// on it.
        /// </summary>
        public ParsedMediaService parsedMediaService { get; set; }

        public ParsedMedia Parser(string url)
        {
            string key = "YOUR_SOHU_API_KEY";

            ParsedMedia parsedMedia = ParsedMedia.New();
            parsedMedia.MediaType = Attachments.MediaType.Video;
            // Url keeps the caller's URL even when the local url is rewritten below.
            parsedMedia.Url = url;

            Regex regex = new Regex(@"^http://my\.tv\.sohu\.com/u/pw/\d+_\d+_\d+", RegexOptions.IgnoreCase);
            Match match = regex.Match(url);

            if (match.Success)
            {
                var photoStrRegex = @"var vid='(?<videoId>[\d]+)';";
                var html = HttpCollects.GetHTMLContent(url, photoStrRegex);

                Regex photoRegex = new Regex(photoStrRegex, RegexOptions.IgnoreCase);
                Match photoMatch = photoRegex.Match(html);

                if (photoMatch.Success)
                {
                    url = "http://my.tv.sohu.com/u/vw/" + photoMatch.Groups["videoId"].Value;
                }

            }

            // Matched against url after any rewrite above, so a rewritten URL yields the vid as
            // the id.
            Regex playBackRegex = new Regex(@"http://my.tv.sohu.com/u/[p|v]w/(?<bokeVideoId>[\d]+)", RegexOptions.IgnoreCase);
            Match playBackMatch = playBackRegex.Match(url);

            var bokeUrlStr = @"^http://tv.sohu.com/([\s\S]*?)/n(?<videoId>[\d]*?).shtml";
            Regex bokeUrlRegex = new Regex(bokeUrlStr, RegexOptions.IgnoreCase);
            Match bokeUrlMatch = bokeUrlRegex.Match(url);

            // The tv.sohu.com pattern is checked first, so it takes priority over the
            // my.tv.sohu.com match.
            if (bokeUrlMatch.Success)
            {

                var html = HttpCollects.GetHTMLContent(url);

                var vidStr = @"var vid=""(?<vid>[\d]+)"";";

                Regex vidRegex = new Regex(vidStr, RegexOptions.IgnoreCase);
                Match vidMatch = vidRegex.Match(html);

                // With no vid in the page, nothing is stored and the returned media has only its
                // type and URL.
                if (vidMatch.Success)
                {
                    var vid = vidMatch.Groups["vid"].Value;
                    parsedMedia.PlayerUrl = String.Format("http://share.vrs.sohu.com/{0}/v.swf&autoplay=false", vid);
                    var detailImfo = HttpCollects.GetHTMLContent(String.Format("http://api.tv.sohu.com/set/info/v/{0}.json?api_key={1}", vid, key));
                    if (!string.IsNullOrEmpty(detailImfo))
                    {
                        var jsonData = Json.Decode(detailImfo);

                        // If the API gives no data object, the text fields stay unset but the
                        // record is still created with its player URL.
                        if ((jsonData != null) && (jsonData.data != null))
                        {
                            parsedMedia.Description = (string)(jsonData.data.tv_desc);
                            parsedMedia.Name = (string)(jsonData.data.tv_name);
                            parsedMedia.ThumbnailUrl = (string)(jsonData.data.hor_big_pic);
                        }
                    }

                    parsedMediaService.Create(parsedMedia);

                }
            }
            else if (playBackMatch.Success)
            {
                var bokeVideoId = playBackMatch.Groups["bokeVideoId"].Value;
                parsedMedia.PlayerUrl = String.Format("http://share.vrs.sohu.com/my/v.swf&topBar=1&autoplay=false&id={0}", bokeVideoId);
                var detailImfo = HttpCollects.GetHTMLContent(String.Format("http://api.tv.sohu.com/boke/video/info/{0}.json?api_key={1}", bokeVideoId, key));

                var jsonData = Json.Decode(detailImfo);

                if ((jsonData != null) && (jsonData.data != null))
                {
                    parsedMedia.Description = (string)(jsonData.data.introduction);
                    parsedMedia.Name = (string)(jsonData.data.title);
                    parsedMedia.ThumbnailUrl = (string)(jsonData.data.bigCoverImg);
                }

                parsedMediaService.Create(parsedMedia);
            }

            // URLs matching neither pattern come back unsaved and without a PlayerUrl.
            return parsedMedia;

        }

        public string Keyword { get { return "sohu"; } }
    }
}
