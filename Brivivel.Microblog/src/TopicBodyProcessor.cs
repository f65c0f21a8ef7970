/*
 * Turns topic markers written as #name# in a microblog body into links to that topic's page.
 * Process looks up the tag references stored for the microblog. It then replaces each tag name
 * found between hash signs with an anchor built by TopicGenerate, whose data-href comes from
 * MicroblogTopic in SiteUrlsExtensions.
 */
namespace Brivivel.Microblog
{
    using Brivivel.Core;
    using Brivivel.Core.TenantTypes;
    using Brivivel.Core.Components.Tags;
    using Brivivel.Microblog.Services;
    using Brivivel.Microblog.Extensions;
    using Brivivel.Core.Components.Users;
    using System.Text.RegularExpressions;
    using System.Collections.Generic;
    public class TopicBodyProcessor
    {
        public TagService tagService { get; set; }

		public MicroblogService microblogService { get; set; }

        public string Process(string body, string tenantTypeId, long referenceId, long ownerId)
        {
            // A body that is empty, contains no hash sign, or belongs to a non-positive owner is
            // returned unchanged.
            if (string.IsNullOrEmpty(body) || !body.Contains("#") || ownerId <= 0)
            {
                return body;
            }
            // Tags are fetched under the microblog tenant type, not under the tenantTypeId
            // argument.
            var tags = tagService.GetTagReferences(referenceId, TenantTypeIds.Instance().Microblog());
            if (tags != null)
            {
                foreach (var tag in tags)
                {
					// Names of 64 characters or more are located with a regex, while shorter names
					// use plain string replacement of #name#.
					if (tag.TagName.Length >= 64)
                    {
                        Regex reg =
                           new Regex("(?<=(?<!\\&)#(?!\\d\\;))" + Regex.Escape(tag.TagName) + "[^#]*(?=(?<!\\&)#(?!\\d\\;))", RegexOptions.Multiline | RegexOptions.Singleline);
                        var tagMatch = reg.Match(body);
                        if (tagMatch.Success)
                        {
                            int i = 0;
                            int lastindex = -1;
                            var replacedValues = new HashSet<string>();
                            while (tagMatch != null)
                            {
                                // Odd-numbered matches are skipped. The loop exits through the
                                // break, because an empty match is not advanced and so repeats its
                                // index.
                                if (i % 2 == 1)
                                {
                                    tagMatch = tagMatch.NextMatch();
                                    i++;
                                    continue;
                                }
                                else
                                {
                                    if (lastindex == tagMatch.Index) break;
                                    lastindex = tagMatch.Index;
                                }
                                if (!string.IsNullOrEmpty(tagMatch.Value))
                                {
                                    // The set keeps the same matched text from being replaced
                                    // twice.
                                    if (replacedValues.Add(tagMatch.Value))
                                        body = body.Replace("#" + tagMatch.Value + "#", TopicGenerate(tag, tagMatch.Value, tenantTypeId, ownerId));
                                    tagMatch = tagMatch.NextMatch();
                                    i++;
                                }
                            }
                        }
                    }
                    else
                    {
                        body = body.Replace("#" + tag.TagName + "#", TopicGenerate(tag, tag.TagName, tenantTypeId, ownerId));
                    }
                }
            }

            return body;

        }

        private string TopicGenerate(TagReference tag, string topicName, string tenantTypeId, long ownerId)
        {
            return "<a href='javascript:;' data-href='" + SiteUrls.Instance().MicroblogTopic(tag.TagId) + "' class='pageslide' data-page-width='580'>#" + topicName + "#</a>";
        }
    }
}
