/*
 * Starts the site with start.sh on port 18080 and waits until GBAText.aspx answers, giving the
 * tests a ready HttpClient. The site process is killed when the fixture is disposed, or right away
 * if the site never responds.
 */
namespace UI.GBATxt.Web.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net.Http;
    using System.Threading;

    /// <summary>
    /// 以 ./start.sh 啟動網站，等到頁面回應；結束時依程序代號停止
    /// </summary>
    public class SiteFixture : IDisposable
    {
        public readonly string strRoot = AppContext.BaseDirectory;
        public readonly HttpClient Client = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:18080/") };
        private readonly Process procSite;

        public SiteFixture()
        {
            // Walks up from the test output folder to the first folder holding start.sh. If none
            // exists, GetDirectoryName returns null and Path.Combine throws.
            while (!File.Exists(Path.Combine(strRoot, "start.sh")))
            {
                strRoot = Path.GetDirectoryName(strRoot);
            }

            ProcessStartInfo info = new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = strRoot };
            // Must match the port in Client's BaseAddress.
            info.Environment["PORT"] = "18080";
            procSite = Process.Start(info);

            // Allows up to 120 attempts one second apart, about two minutes.
            for (int i = 0; i < 120; i++)
            {
                try
                {
                    // Refused connections surface from .Result as AggregateException; both these
                    // and non-success statuses lead to another attempt.
                    if (Client.GetAsync("GBAText.aspx?MenuID=GBA01").Result.IsSuccessStatusCode)
                    {
                        return;
                    }
                }
                catch (AggregateException)
                {
                }
                Thread.Sleep(1000);
            }
            // The constructor is about to throw, so nothing else would dispose the started
            // process.
            Dispose();
            throw new TimeoutException("網站未回應");
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, including children started by start.sh.
            procSite.Kill(true);
            procSite.WaitForExit();
        }
    }
}
