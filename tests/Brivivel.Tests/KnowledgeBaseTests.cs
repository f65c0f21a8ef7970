/*
 * Drives the knowledge-base and document pages of the running site over HTTP. Each Session is its
 * own signed-in user. It keeps its own cookies and does not follow redirects, so a refusal shows
 * as a redirect. Tests create uniquely named bases, folders, wikis and generated .docx uploads.
 * They read ids back from JSON trees, redirect locations and scraped markup, then assert on the
 * Chinese messages returned. Later steps depend on earlier ones within a test, for example a move
 * only after both bases exist.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// Knowledge bases (010) and documents (007) over HTTP, on the site that test.sh starts.
    /// </summary>
    [Collection("Knowledge permissions")]
    public class KnowledgeBaseTests
    {
        /// <summary>
        /// Every Session uses this as its base address, so all relative paths below resolve against
        /// it.
        /// </summary>
        private static readonly string siteUrl = TestSettings.SiteUrl;

        /// <summary>A signed-in user's client; redirects are not followed, so refusals show.</summary>
        private class Session
        {
            private readonly HttpClient client;

            public Session(string userName, string password)
            {
                // A cookie container per session keeps each user's sign-in apart. With redirects
                // off, a 302 comes back as it is, and its Location header can be checked.
                var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false };
                client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) };
                // The sign-in answer is discarded. Later calls depend only on the cookie it sets.
                Post("Account/Login", "UserName", userName, "Password", password);
            }

            public HttpResponseMessage Send(HttpMethod method, string url, HttpContent content = null)
            {
                // Blocks on Result, so every call runs synchronously and returns the raw response,
                // redirects included.
                return client.SendAsync(new HttpRequestMessage(method, url) { Content = content }).Result;
            }

            public string Get(string url)
            {
                return Send(HttpMethod.Get, url).Content.ReadAsStringAsync().Result;
            }

            public HttpResponseMessage PostForm(string url, params string[] pairs)
            {
                var fields = new List<KeyValuePair<string, string>>();
                // Reads the array as name, value, name, value. Names may repeat, which is how
                // multi-valued fields are sent. An odd count throws on the last pairs[i + 1].
                for (int i = 0; i < pairs.Length; i += 2)
                {
                    fields.Add(new KeyValuePair<string, string>(pairs[i], pairs[i + 1]));
                }
                return Send(HttpMethod.Post, url, new FormUrlEncodedContent(fields));
            }

            public string Post(string url, params string[] pairs)
            {
                return PostForm(url, pairs).Content.ReadAsStringAsync().Result;
            }

            public JObject Upload(long kbId, string fileName, string text)
            {
                var content = new MultipartFormDataContent();
                // The file part is named "file" and carries the .docx content type. The answer is
                // parsed as JSON, and the tests read its name and id.
                var file = new ByteArrayContent(Docx(text));
                file.Headers.ContentType = new MediaTypeHeaderValue("application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                content.Add(file, "file", fileName);
                return JObject.Parse(Send(HttpMethod.Post, "Attachment/Upload?kbId=" + kbId, content).Content.ReadAsStringAsync().Result);
            }

            public long CompanyKBId()
            {
                // The company base id comes from the rootKBId in the KB page. If it is absent, the
                // empty match makes long.Parse throw.
                return long.Parse(Regex.Match(Get("KB"), @"rootKBId=(\d+)").Groups[1].Value);
            }

            /// <summary>Creates a base under the parent and gives its id (from the tree's data).</summary>
            public long CreateKB(long parentId, string name)
            {
                Assert.Contains("新建成功", Post("KB/_EditKB", "Id", "0", "ParentId", parentId.ToString(), "Name", name));
                // The new base's id is looked up by name among the parent's children. A missing
                // name throws KeyNotFoundException.
                return ChildKBs(parentId)[name];
            }

            public Dictionary<string, long> ChildKBs(long parentId)
            {
                // Each tree node supplies its name and id. ToDictionary throws if two children
                // share a name.
                return JArray.Parse(Get("KB/_ZTreeChildKBs?parentId=" + parentId)).ToDictionary(n => (string)n["name"], n => (long)n["id"]);
            }

            /// <summary>A wiki that is not shared, so that it raises no activity in others' streams.</summary>
            public long CreateWiki(long kbId, string name, string tagName = null)
            {
                // TagNames is added only when a tag is given, so untagged wikis send no tag field
                // at all.
                var fields = new List<string> { "KBId", kbId.ToString(), "Name", name, "Body", name + " 正文" };
                if (tagName != null)
                {
                    fields.AddRange(new[] { "TagNames", tagName });
                }
                var response = PostForm("Wiki/Edit", fields.ToArray());
                // A saved wiki answers with a redirect. Its id is the last path segment of the
                // Location header, for example ".../123" gives 123.
                Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
                return long.Parse(response.Headers.Location.ToString().Split('/').Last());
            }
        }

        /// <summary>
        /// Builds the smallest package the upload needs: content types, a root relationship to
        /// word/document.xml, and one paragraph holding the text. The text goes into the XML as it
        /// is, so it must not contain '&lt;' or '&amp;'.
        /// </summary>
        private static byte[] Docx(string text)
        {
            using (var zip = new ZipFile())
            using (var stream = new MemoryStream())
            {
                zip.AddEntry("[Content_Types].xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/word/document.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>");
                zip.AddEntry("_rels/.rels", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>");
                zip.AddEntry("word/document.xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?><w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body><w:p><w:r><w:t>" + text + "</w:t></w:r></w:p></w:body></w:document>");
                // The zip is written to memory and its bytes are returned before both are
                // disposed.
                zip.Save(stream);
                return stream.ToArray();
            }
        }

        private static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        [Fact]
        public void AUserCreatesABaseAddsAWikiAndADocxFindsItByAWordMovesItAndASecondUserIsRefused()
        {
            var admin = new Session("admin", "Admin@123");
            var zhangsan = new Session("zhangsan", "User@123");
            var lisi = new Session("lisi", "User@123");
            long companyKBId = admin.CompanyKBId();
            string name = Unique("文库");
            long kbId = admin.CreateKB(companyKBId, name);
            // A second base with the same name under the same parent is refused.
            Assert.Contains("已有相同的名称", admin.Post("KB/_EditKB", "Id", "0", "ParentId", companyKBId.ToString(), "Name", name));
            string toName = Unique("目标");
            long toId = admin.CreateKB(companyKBId, toName);

            string wikiName = Unique("文章");
            admin.CreateWiki(kbId, wikiName);
            string word = Unique("word");
            string fileName = Unique("doc") + ".docx";
            // Lists and search results show the file name without its extension, so the assertions
            // look for this title.
            string title = Path.GetFileNameWithoutExtension(fileName);
            // The search word appears only inside the document body, not in the file name. Finding
            // it therefore requires the document's text to be indexed.
            JObject document = admin.Upload(kbId, fileName, "The " + word + " plan");
            Assert.Equal(fileName, (string)document["name"]);
            long docId = (long)document["id"];

            string list = admin.Get("KB/_KnowledgeList?kbId=" + kbId);
            Assert.Contains(wikiName, list);
            Assert.Contains(title, list);
            Assert.Contains(name, admin.Get("KB/" + kbId));
            Assert.Contains("上传了文档", admin.Get("KB/_CreateAttachmentInKBActivity?sourceId=" + docId));
            // The upload's points put the uploader on the contribution list of the knowledge-base home.
            Assert.Matches("(?s)<ol class=\"contributions\">.*管理员.*</ol>", admin.Get("KB"));

            string page = admin.Get("KB/Search?keyword=" + word);
            // Exactly one hit is expected, because the word is unique to this upload.
            Assert.Contains("共 1 条", page);
            Assert.Contains(title, page);
            Assert.Contains(title, admin.Get("KB/_QuickSearch?keyword=" + word));
            Assert.Contains("共 0 条", admin.Get("KB/Search?keyword=" + Unique("none")));

            Assert.Contains("移动文件成功", admin.Post("KB/_MoveKnowledge?knowledgeId=" + docId + "&targetKBId=" + toId));
            Assert.Contains(title, admin.Get("KB/_KnowledgeList?kbId=" + toId));
            Assert.DoesNotContain(title, admin.Get("KB/_KnowledgeList?kbId=" + kbId));
            // The refusal names the base that now holds the document, which after the move is the
            // target base.
            Assert.Contains("缺少对知识分类[" + toName + "]的管理权限", lisi.Post("KB/_MoveKnowledge?knowledgeId=" + docId + "&targetKBId=" + kbId));

            // Only 张三 (user 2) may see the target base from now on.
            Assert.Contains("知识权限设置成功", admin.Post("KB/_EditKBPermission", "kbId", toId.ToString(), "ownerIds", "2", "tenantTypeId_2", "User",
                "permissionItemKey_2", "KB_View", "permissionItemKey_2", "Attachment_View"));
            // Because redirects are not followed, the refusal is seen as a redirect to the system
            // message page.
            Assert.Contains("/SystemMessage", lisi.Send(HttpMethod.Get, "KB/" + toId).Headers.Location.ToString());
            Assert.Equal(HttpStatusCode.OK, zhangsan.Send(HttpMethod.Get, "KB/" + toId).StatusCode);
            Assert.Contains(toName, zhangsan.ChildKBs(companyKBId).Keys);
            Assert.DoesNotContain(toName, lisi.ChildKBs(companyKBId).Keys);
            // The hidden base must also be left out of the root tree, search, and the permission
            // check, which answers the literal "false".
            Assert.DoesNotContain(toName, lisi.Get("KB/_ZTreeRootKBs?rootKBId=" + companyKBId + "&selectedKBId=" + kbId));
            Assert.Contains("共 0 条", lisi.Get("KB/Search?keyword=" + word));
            Assert.Contains("共 1 条", zhangsan.Get("KB/Search?keyword=" + word));
            Assert.Equal("false", lisi.Get("KB/_ValidateKBPermission?kbId=" + toId));
        }

        [Fact]
        public void BasesAreRenamedMovedAndDeletedOnlyWhereTheRulesAllow()
        {
            var admin = new Session("admin", "Admin@123");
            long companyKBId = admin.CompanyKBId();
            long parentId = admin.CreateKB(companyKBId, Unique("上级"));
            string firstName = Unique("甲");
            string secondName = Unique("乙");
            long firstId = admin.CreateKB(parentId, firstName);
            long secondId = admin.CreateKB(parentId, secondName);

            // Renaming one base to a sibling's name is refused.
            Assert.Contains("已有相同的名称", admin.Post("KB/_EditKB", "Id", firstId.ToString(), "ParentId", parentId.ToString(), "Name", secondName));
            string newName = Unique("丙");
            Assert.Contains("编辑成功", admin.Post("KB/_EditKB", "Id", firstId.ToString(), "ParentId", parentId.ToString(), "Name", newName));
            // Moving a parent under its own child is refused. Moving the second base under the
            // first then leaves the renamed first as the parent's only child.
            Assert.Contains("无法把父级分类移动到子级", admin.Post("KB/_MoveKB?kbId=" + parentId + "&targetKBId=" + firstId));
            Assert.Contains("移动知识分类成功", admin.Post("KB/_MoveKB?kbId=" + secondId + "&targetKBId=" + firstId));
            Assert.Equal(new[] { newName }, admin.ChildKBs(parentId).Keys);
            Assert.Contains(secondName, admin.ChildKBs(firstId).Keys);

            // The first base now holds the second, so it cannot be deleted until the second is
            // gone. The built-in company base can never be deleted.
            Assert.Contains("不能删除非空的知识分类", admin.Post("KB/_DeleteKB?kbId=" + firstId));
            Assert.Contains("删除分类成功", admin.Post("KB/_DeleteKB?kbId=" + secondId));
            Assert.Empty(admin.ChildKBs(firstId));
            Assert.Contains("系统内置知识分类，不允许删除", admin.Post("KB/_DeleteKB?kbId=" + companyKBId));
        }

        [Fact]
        public void AUserFollowsABaseAndCancellingTwiceFails()
        {
            var admin = new Session("admin", "Admin@123");
            var zhangsan = new Session("zhangsan", "User@123");
            long kbId = admin.CreateKB(admin.CompanyKBId(), Unique("关注"));

            Assert.Contains("关注成功", zhangsan.Post("KB/_FollowKB?kbId=" + kbId + "&actionType=follow"));
            Assert.Contains("取消关注", zhangsan.Get("KB/" + kbId));
            Assert.Contains("取消关注成功", zhangsan.Post("KB/_FollowKB?kbId=" + kbId + "&actionType=cancel"));
            // A second cancel fails because the follow no longer exists.
            Assert.Contains("取消关注失败", zhangsan.Post("KB/_FollowKB?kbId=" + kbId + "&actionType=cancel"));
        }

        [Fact]
        public void AWikiTaggedWithASubjectShowsOnTheSubjectPageWhichIsFollowed()
        {
            var admin = new Session("admin", "Admin@123");
            long companyKBId = admin.CompanyKBId();
            string tagName = Unique("subject");
            string kbName = Unique("标签文库");
            // CreateKB sends no tags, so the tagged base is posted here and its id is then looked
            // up by name.
            Assert.Contains("新建成功", admin.Post("KB/_EditKB", "Id", "0", "ParentId", companyKBId.ToString(), "Name", kbName, "TagNames", tagName));
            long kbId = admin.ChildKBs(companyKBId)[kbName];
            string wikiName = Unique("文章");
            admin.CreateWiki(kbId, wikiName, tagName);

            // The subject's tag id is taken from the /KB/s-N link that the base's subject panel
            // shows.
            long tagId = long.Parse(Regex.Match(admin.Get("KB/_KnowledgeSubject?sourceId=" + kbId + "&tenantTypeIds=KnowledgeBase"), @"/KB/s-(\d+)").Groups[1].Value);
            string subject = admin.Get("KB/s-" + tagId);
            Assert.Contains("专题：" + tagName, subject);
            Assert.Contains(wikiName, subject);
            Assert.Contains("关注成功", admin.Post("KB/_FollowTag?tagId=" + tagId + "&actionType=follow"));
            Assert.Contains("取消关注", admin.Get("KB/s-" + tagId));
        }

        [Fact]
        public void AWikiInABaseShowsAsItsActivityAndFavoritesShowTheirState()
        {
            var admin = new Session("admin", "Admin@123");
            long kbId = admin.CreateKB(admin.CompanyKBId(), Unique("动态"));
            string wikiName = Unique("文章");
            long wikiId = admin.CreateWiki(kbId, wikiName);

            string activity = admin.Get("KB/_CreateWikiInKBActivity?sourceId=" + wikiId);
            Assert.Contains("发表了文章", activity);
            Assert.Contains(wikiName, activity);

            // The favorite widget reads ">收藏<" before favoriting and "取消收藏" after.
            Assert.Contains(">收藏<", admin.Get("KB/WikiFavorite?referenceId=" + wikiId));
            Assert.Contains("收藏成功", admin.Post("Favorite/_Favorite", "objectId", wikiId.ToString(), "tenantTypeId", "Wiki", "favoriteItemKey", "WikiFavorite"));
            Assert.Contains("取消收藏", admin.Get("KB/WikiFavorite?referenceId=" + wikiId));
        }

        [Fact]
        public void DocumentFoldersAndDocumentsAreCreatedRenamedMovedAndDeletedWithinTheRules()
        {
            var zhangsan = new Session("zhangsan", "User@123");
            var lisi = new Session("lisi", "User@123");
            string index = zhangsan.Get("Document");
            // The document index may offer a form that opens the user's library. If it does, its
            // HTML-decoded action is posted without the leading slash, so it resolves against the
            // base address, and the index is fetched again.
            Match open = Regex.Match(index, "action=\"(/Knowledge/CreateKB[^\"]*)\"");
            if (open.Success)
            {
                Assert.Contains("文库开启成功", zhangsan.Post(WebUtility.HtmlDecode(open.Groups[1].Value).TrimStart('/')));
                index = zhangsan.Get("Document");
            }
            // The library's root folder id comes from the parentKBId in the index.
            long rootId = long.Parse(Regex.Match(index, @"parentKBId=(\d+)").Groups[1].Value);

            string first = Unique("合同");
            string second = Unique("报价");
            Assert.Contains("新建文件夹成功", zhangsan.Post("Document/_CreateDirectory", "ParentId", rootId.ToString(), "Name", first));
            Assert.Contains("新建文件夹成功", zhangsan.Post("Document/_CreateDirectory", "ParentId", rootId.ToString(), "Name", second));
            // A duplicate folder name under the same parent is refused, just as for bases.
            Assert.Contains("已有相同的名称", zhangsan.Post("Document/_CreateDirectory", "ParentId", rootId.ToString(), "Name", first));
            var folders = zhangsan.ChildKBs(rootId);
            long firstId = folders[first], secondId = folders[second];

            Assert.Contains("已有相同的名称", zhangsan.Post("Document/_RenameDirectory", "kbId", secondId.ToString(), "name", first));
            Assert.Contains("文件夹名称不能为空", zhangsan.Post("Document/_RenameDirectory", "kbId", secondId.ToString(), "name", ""));
            string renamed = Unique("报价单");
            // A successful rename echoes the new name.
            Assert.Contains(renamed, zhangsan.Post("Document/_RenameDirectory", "kbId", secondId.ToString(), "name", renamed));
            Assert.Contains("移动文件夹成功", zhangsan.Post("Document/_MoveDirectory?kbId=" + secondId + "&targetKBId=" + firstId));
            // The second folder is now a child of the first, so moving the first into the second
            // is refused.
            Assert.Contains("无法把父级分类移动到子级", zhangsan.Post("Document/_MoveDirectory?kbId=" + firstId + "&targetKBId=" + secondId));

            long docId = (long)zhangsan.Upload(rootId, Unique("file") + ".docx", "text")["id"];
            string docName = Unique("文件");
            // The rename answer keeps the .docx extension after the new name. An empty name is
            // refused.
            Assert.Contains(docName + ".docx", zhangsan.Post("Document/_Rename", "attachmentId", docId.ToString(), "name", docName));
            Assert.Contains("文件名称不能为空", zhangsan.Post("Document/_Rename", "attachmentId", docId.ToString(), "name", ""));
            Assert.Contains("移动文件成功", zhangsan.Post("Document/_MoveDocument?knowledgeId=" + docId + "&targetKBId=" + secondId));
            Assert.Contains(docName, zhangsan.Get("Document/_List?kbId=" + secondId));
            // 李四 has no management right on the folder holding the document, which is named by its
            // new name.
            Assert.Contains("缺少对文件夹[" + renamed + "]的管理权限", lisi.Post("Document/_MoveDocument?knowledgeId=" + docId + "&targetKBId=" + rootId));
            Assert.Contains("/SystemMessage", lisi.Send(HttpMethod.Get, "Document?kbId=" + secondId).Headers.Location.ToString());

            // The first folder still holds the second. The document is moved back to the root so
            // that the second folder is empty before it is deleted.
            Assert.Contains("不能删除非空的知识分类", zhangsan.Post("Document/_DeleteDirectory?kbId=" + firstId));
            Assert.Contains("移动文件成功", zhangsan.Post("Document/_MoveDocument?knowledgeId=" + docId + "&targetKBId=" + rootId));
            Assert.Contains("删除文件夹成功", zhangsan.Post("Document/_DeleteDirectory?kbId=" + secondId));
            Assert.DoesNotContain(renamed, zhangsan.Get("Document/_List?kbId=" + firstId));
        }
    }
}
