using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Xml.Linq;
using Brivivel.Core.Components.Attachments;
using MySqlConnector;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The stand-in for the document conversion service (stubs/Brivivel.FileServer), called as
    /// AttachmentService calls it, against the site that test.sh starts.
    /// </summary>
    public class FileServerTests
    {
        private static readonly string siteUrl = TestSettings.SiteUrl;

        [Fact]
        public void ConvertMarksAnUploadedDocumentAsHavingNoPreviewAndDeleteRemovesItsFile()
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
            using (var client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) })
            {
                client.PostAsync("Account/Login", new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", "zhangsan" }, { "Password", "User@123" } })).Result.EnsureSuccessStatusCode();
                var upload = new MultipartFormDataContent();
                var file = new ByteArrayContent(Encoding.UTF8.GetBytes("文件服务测试"));
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/plain");
                upload.Add(file, "file", CoreFixture.Unique("fileserver") + ".txt");
                long id = (long)JObject.Parse(client.PostAsync("Attachment/Upload", upload).Result.Content.ReadAsStringAsync().Result)["id"];

                string connectionString = XDocument.Load(typeof(TestSettings).Assembly.Location + ".config").Descendants("add")
                    .Where(a => (string)a.Attribute("name") == "DefaultConnectionString").Select(a => (string)a.Attribute("connectionString")).First()
                    .Replace("Database=brivivel_test", "Database=brivivel");
                using (var connection = new MySqlConnection(connectionString))
                {
                    connection.Open();
                    var select = new MySqlCommand("SELECT StorePath, StoreName FROM Attachment WHERE Id = @id", connection);
                    select.Parameters.AddWithValue("@id", id);
                    var attachment = new Attachment { Id = id, Extension = "txt", MediaType = MediaType.Text };
                    using (var reader = select.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        attachment.StorePath = reader.GetString(0);
                        attachment.StoreName = reader.GetString(1);
                    }
                    string stored = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../020_BrivivelWeb/App_Data/Files", attachment.StorePath, attachment.StoreName + ".txt");
                    Assert.True(File.Exists(stored));

                    // As AttachmentService sends it: the bare token as the Authorization header.
                    using (var service = new HttpClient { BaseAddress = new Uri(siteUrl) })
                    {
                        service.DefaultRequestHeaders.Add("Authorization", "wrong-token");
                        Assert.Equal(HttpStatusCode.Unauthorized, service.PostAsXmlAsync("api/AttachmentConvert/Delete", attachment).Result.StatusCode);
                        Assert.True(File.Exists(stored));

                        service.DefaultRequestHeaders.Remove("Authorization");
                        service.DefaultRequestHeaders.Add("Authorization", "brivivel-local-service-token");
                        service.PostAsXmlAsync("api/AttachmentConvert/Convert", attachment).Result.EnsureSuccessStatusCode();
                        var preview = new MySqlCommand("SELECT HtmlPreview FROM Attachment WHERE Id = @id", connection);
                        preview.Parameters.AddWithValue("@id", id);
                        Assert.Equal(0, Convert.ToInt32(preview.ExecuteScalar()));
                        Assert.Contains("此文档不能生成预览", client.GetStringAsync("Attachment/" + id).Result);

                        service.PostAsXmlAsync("api/AttachmentConvert/Delete", attachment).Result.EnsureSuccessStatusCode();
                        Assert.False(File.Exists(stored));
                    }
                }
            }
        }
    }
}
