/*
 * Drives the vote feature end to end over HTTP: one user creates votes, while other signed-in
 * users cast ballots and read results and voter lists. Create posts the form, then finds the new
 * vote's id through the owner's newest-votes panel and the option ids through the detail page's
 * voting form. Cast posts to the mobile endpoint, while some tests post to the desktop one
 * directly, so both paths are covered. Each test checks the counts, the voter lists or the refusal
 * messages that follow from the vote's visibility, anonymity and expiry settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Brivivel.Tests.Site;

namespace Brivivel.Tests
{
    /// <summary>
    /// Votes (019) over HTTP against the site that test.sh starts: zhangsan (user 2) creates, lisi
    /// and admin vote.
    /// </summary>
    public class VoteTests
    {
        /// <summary>
        /// Picks the admin password for "admin" and the shared user password for every other name.
        /// </summary>
        private static HttpClient SignIn(string userName)
        {
            return Site.SignIn(userName, userName == "admin" ? "Admin@123" : "User@123");
        }

        /// <summary>
        /// Shared across tests and bumped atomically, so votes created in the same clock tick still
        /// get distinct owner ids.
        /// </summary>
        private static long next;

        /// <summary>zhangsan creates a vote with three options; gives its id and the options' ids.</summary>
        private static long Create(HttpClient zhangsan, string resultVisible, DateTime expires, bool anonymous, out long[] optionIds)
        {
            // An owner id of its own, so that the owner's newest votes (RightSideVote) name this one.
            string title = CoreFixture.Unique("vote");
            // Ticks divided by 1000 plus the counter: two calls landing on the same base value T
            // give T+1 and T+2.
            string ownerId = (DateTime.Now.Ticks / 1000 + Interlocked.Increment(ref next)).ToString();
            Assert.Contains("发布成功", Post(zhangsan, "Vote/_Create", "TenantTypeId", "User", "OwnerId", ownerId, "Title", title,
                "VoteOption", "A", "VoteOption", "B", "VoteOption", "C", "Count", "1", "DateExpired", expires.ToString("yyyy-MM-dd HH:mm"),
                "ResultVisible", resultVisible, "IsAnonymous", anonymous ? "true" : "false"));

            string latest = zhangsan.GetStringAsync("Vote/RightSideVote?tenantTypeId=User&ownerId=" + ownerId).Result;
            // long.Parse throws FormatException if the title's link is not found, which fails the
            // test at creation.
            long id = long.Parse(Regex.Match(latest, "voteId=(\\d+)\">" + title + "<").Groups[1].Value);
            string detail = zhangsan.GetStringAsync("Vote/VoteDetail?sourceId=" + id).Result;
            // Option ids are read from the radio inputs of the voting form; with no form, as on an
            // expired vote, the array is empty.
            optionIds = Regex.Matches(detail, "name=\"optionId\" value=\"(\\d+)\"").Cast<Match>().Select(m => long.Parse(m.Groups[1].Value)).ToArray();
            return id;
        }

        /// <summary>
        /// Posts to the mobile cast endpoint and returns the raw answer for the caller to check its
        /// message.
        /// </summary>
        private static string Cast(HttpClient client, long voteId, long optionId)
        {
            return Post(client, "Vote/MobileCastVote", "voteId", voteId.ToString(), "optionId", optionId.ToString());
        }

        [Fact]
        public void TwoUsersVoteAndTheCountsAndVotersShow()
        {
            var zhangsan = SignIn("zhangsan");
            long[] options;
            long id = Create(zhangsan, "Voters", DateTime.Now.AddDays(7), false, out options);
            Assert.Equal(3, options.Length);

            // These two ballots go through the desktop endpoint, covering it alongside Cast.
            Post(SignIn("lisi"), "Vote/CastVote", "voteId", id.ToString(), "optionId", options[0].ToString());
            Post(SignIn("admin"), "Vote/CastVote", "voteId", id.ToString(), "optionId", options[1].ToString());

            string result = zhangsan.GetStringAsync("Vote/VoteDetail?viewResult=true&sourceId=" + id).Result;
            Assert.Contains("共 2 票", result);
            // Checks option order A, B, C with counts 1, 1 and 0, matching the two ballots cast.
            Assert.Matches("A：<span class=\"vote-count\">1</span>[\\s\\S]*B：<span class=\"vote-count\">1</span>[\\s\\S]*C：<span class=\"vote-count\">0</span>", result);
            Assert.Contains("李四", zhangsan.GetStringAsync("Vote/GetVoters?optionId=" + options[0]).Result);
        }

        [Fact]
        public void ResultsAndVotersShowOnlyAsTheSettingsAllow()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            long[] options;
            long open = Create(zhangsan, "Voters", DateTime.Now.AddDays(7), false, out options);
            // Visible to voters: not before voting, then yes.
            Assert.DoesNotContain("vote-count", lisi.GetStringAsync("Vote/VoteDetail?viewResult=true&sourceId=" + open).Result);
            // Before voting, the voter list for the option is empty for this user.
            Assert.Equal("", lisi.GetStringAsync("Vote/GetVoters?optionId=" + options[0]).Result.Trim());
            Cast(lisi, open, options[0]);
            Assert.Contains("vote-count", lisi.GetStringAsync("Vote/VoteDetail?sourceId=" + open).Result);

            // Results are visible only to the creator, and the vote is anonymous.
            long secret = Create(zhangsan, "OnlyCreater", DateTime.Now.AddDays(7), true, out options);
            Cast(lisi, secret, options[2]);
            // Only the creator sees the results; an anonymous vote names no voter.
            Assert.DoesNotContain("vote-count", lisi.GetStringAsync("Vote/VoteDetail?sourceId=" + secret).Result);
            Assert.Equal("", lisi.GetStringAsync("Vote/GetVoters?optionId=" + options[2]).Result.Trim());
            // The creator sees an anonymous entry for the ballot but not the voter's display name.
            string voters = zhangsan.GetStringAsync("Vote/GetVoters?optionId=" + options[2]).Result;
            Assert.Contains("匿名", voters);
            Assert.DoesNotContain("李四", voters);
        }

        [Fact]
        public void ASecondVoteBySameUserIsRefused()
        {
            var zhangsan = SignIn("zhangsan");
            var lisi = SignIn("lisi");
            long[] options;
            long id = Create(zhangsan, "Voters", DateTime.Now.AddDays(7), false, out options);

            Assert.Contains("操作成功", Cast(lisi, id, options[0]));
            // The second ballot by the same user is refused, and the total below stays at one.
            Assert.Contains("无权操作", Cast(lisi, id, options[1]));

            string result = zhangsan.GetStringAsync("Vote/VoteDetail?viewResult=true&sourceId=" + id).Result;
            Assert.Contains("共 1 票", result);
        }

        [Fact]
        public void AVoteAfterExpiryIsRefused()
        {
            var zhangsan = SignIn("zhangsan");
            long[] options;
            // Expires a day before creation, so it is already closed when read.
            long expired = Create(zhangsan, "Voters", DateTime.Now.AddDays(-1), false, out options);
            // The expired vote offers no form to vote with; a cast posted anyway is refused (the
            // expiry is checked before the options).
            Assert.Empty(options);

            // Option id 0 names no real option; both endpoints still answer with the expiry
            // message, showing expiry is checked first.
            Assert.Contains("该投票已过期", Post(SignIn("lisi"), "Vote/CastVote", "voteId", expired.ToString(), "optionId", "0"));
            Assert.Contains("该投票已过期", Cast(SignIn("lisi"), expired, 0));
        }
    }
}
