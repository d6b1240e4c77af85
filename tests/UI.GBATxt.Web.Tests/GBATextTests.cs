/*
 * Drives GBAText.aspx end to end through the HTTP client of the shared running site. Each test
 * writes the .txt files it needs into the site's GBAFile folder and deletes them again in Dispose.
 * A search is sent as a GET of the page followed by a POST that carries that page's form fields
 * plus the typed criteria. The tests then read the results back by matching link names and form
 * values in the returned HTML.
 */
namespace UI.GBATxt.Web.Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text.RegularExpressions;
    using Xunit;

    /// <summary>
    /// 透過執行中的網站測試 GBAText.aspx 的權限、查詢、分頁、重整與下載
    /// </summary>
    public class GBATextTests : IClassFixture<SiteFixture>, IDisposable
    {
        /// <summary>
        /// The MenuID query value decides access; the first test shows GBA01 is let in and other or
        /// missing values are refused.
        /// </summary>
        private const string strPage = "GBAText.aspx?MenuID=GBA01";
        private readonly SiteFixture site;
        private readonly string strFileDir;
        private readonly List<string> listFiles = new List<string>();

        public GBATextTests(SiteFixture fixture)
        {
            site = fixture;
            // The search tests rely on files written here showing up in the page's results.
            strFileDir = Path.Combine(site.strRoot, "src", "Code", "UI.GBATxt.Web", "GBAFile");
            Directory.CreateDirectory(strFileDir);
        }

        public void Dispose()
        {
            // Deletes only the files this test instance created, leaving other content in the
            // folder alone.
            listFiles.ForEach(File.Delete);
        }

        #region 輔助

        private void MakeFiles(params string[] strNames)
        {
            foreach (string strName in strNames)
            {
                string strPath = Path.Combine(strFileDir, strName + ".txt");
                File.WriteAllText(strPath, "內容 " + strName);
                listFiles.Add(strPath);
            }
        }

        private string Get(string strUrl)
        {
            return site.Client.GetStringAsync(strUrl).Result;
        }

        /// <summary>
        /// 如瀏覽器般送出表單：帶上前一回應的隱藏欄位與文字欄位，再加上指定欄位
        /// </summary>
        private string Post(string strHtml, params string[] strFields)
        {
            // Starts from the previous response's fields, such as hidden postback state, so the
            // server treats the POST as a postback of that page.
            Dictionary<string, string> form = Fields(strHtml);
            // strFields holds name, value pairs; an odd count throws on strFields[i + 1].
            for (int i = 0; i < strFields.Length; i += 2)
            {
                form[strFields[i]] = strFields[i + 1];
            }
            // Always posts to strPage, whatever page produced strHtml.
            return site.Client.PostAsync(strPage, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
        }

        private static Dictionary<string, string> Fields(string strHtml)
        {
            // Submit buttons are dropped so that only the button named in strFields is sent, as a
            // browser does; an input without a value gives "", and two inputs with the same name
            // make ToDictionary throw.
            return Regex.Matches(strHtml, "<input [^>]*>").Select(m => m.Value).Where(s => !s.Contains("type=\"submit\""))
                .ToDictionary(s => Regex.Match(s, "name=\"([^\"]*)\"").Groups[1].Value, s => WebUtility.HtmlDecode(Regex.Match(s, "value=\"([^\"]*)\"").Groups[1].Value));
        }

        private string Search(string strDate, string strNumber, string strLotNumber)
        {
            return Post(Get(strPage), "txtDate", strDate, "txtNumber", strNumber, "txtLotNumber", strLotNumber, "butSearch", "查詢");
        }

        private static string[] Names(string strHtml)
        {
            // Returns the GB-prefixed link texts in page order.
            return Regex.Matches(strHtml, ">(GB\\d+)</a>").Select(m => m.Groups[1].Value).ToArray();
        }

        #endregion

        [Fact]
        public void MenuID_grants_or_refuses_access()
        {
            Assert.Contains("id=\"form1\"", Get(strPage));
            foreach (string strUrl in new[] { "GBAText.aspx?MenuID=NOPE", "GBAText.aspx" })
            {
                string strHtml = Get(strUrl);
                Assert.Contains("alert(\"您沒有權限進入此單元。\")", strHtml);
                Assert.DoesNotContain("form1", strHtml);
            }
        }

        [Fact]
        public void Search_by_date_number_and_lot_number()
        {
            MakeFiles("GB1151211001", "GB1151211002", "GB1151210001", "GB1151130012");
            // Date 1151211 matches the first two files, and the later number is expected first.
            Assert.Equal(new[] { "GB1151211002", "GB1151211001" }, Names(Search("1151211", "", "")));
            // Number 2 must match only ...002, not ...012, so the number is not a plain substring
            // match.
            Assert.Equal(new[] { "GB1151211002" }, Names(Search("", "2", "")));
            Assert.Equal(new[] { "GB1151211001" }, Names(Search("1151211", "1", "")));
            Assert.Equal(new[] { "GB1151130012" }, Names(Search("", "", "1130012")));

            // With all criteria empty, the page alerts and renders no grid.
            string strHtml = Search("", "", "");
            Assert.Contains("alert(\"請輸入其一條件！！\")", strHtml);
            Assert.DoesNotContain("gvGBAList", strHtml);
        }

        [Fact]
        public void Pager_page_2_lists_the_rest()
        {
            // Makes GB1151101001 to GB1151101012.
            MakeFiles(Enumerable.Range(1, 12).Select(i => "GB1151101" + i.ToString("000")).ToArray());
            string strFirst = Search("1151101", "", "");
            // Raises the grid's pager postback for page 2, using the first result page's hidden
            // fields.
            string[] strNames = Names(strFirst).Concat(Names(Post(strFirst, "__EVENTTARGET", "gvGBAList", "__EVENTARGUMENT", "Page$2"))).ToArray();
            // Ten on page one plus twelve distinct names in total means page two holds exactly the
            // remaining two, with no repeats.
            Assert.Equal(10, Names(strFirst).Length);
            Assert.Equal(12, strNames.Distinct().Count());
            Assert.Equal(12, strNames.Length);
        }

        [Fact]
        public void Reset_empties_the_fields()
        {
            Dictionary<string, string> form = Fields(Post(Get(strPage), "txtDate", "abc", "txtNumber", "12", "txtLotNumber", "1130012", "butRe", "重整"));
            Assert.Equal(new[] { "", "", "" }, new[] { form["txtDate"], form["txtNumber"], form["txtLotNumber"] });
        }

        [Fact]
        public void Grid_link_downloads_the_file()
        {
            MakeFiles("GB1151211001");
            // The href is relative, so Get resolves it against the client's base address.
            string strUrl = Regex.Match(Search("1151211", "", ""), "href=\"([^\"]*GB1151211001[^\"]*)\"").Groups[1].Value;
            Assert.Equal("內容 GB1151211001", Get(strUrl));
        }
    }
}
