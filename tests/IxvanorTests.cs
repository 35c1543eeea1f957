using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using IXVANOR;
using IXVANOR.Analytics;
using IXVANOR.NetUtils.Api;
using IXVANOR.Product;
using IXVANOR.UI;
using IXVANOR.Updater;
using RNLocalization;
using Xunit;

namespace Tests
{
    public class IxvanorTests
    {
        [Fact]
        public void ProductVersionsCompareAsTheUpdaterNeeds()
        {
            var installed = new IxvanorProduct("RhinoNest", "4.2.10.7");
            var newer = new IxvanorProduct("RhinoNest", "4.10.0.0");
            var same = new IxvanorProduct("RhinoNest", "4.2.10.7");

            Assert.True(installed < newer);
            Assert.True(newer > installed);
            Assert.False(installed > same);
            Assert.False(installed < same);
            Assert.True(installed == same);
            Assert.True(installed != new IxvanorProduct("Other", "4.2.10.7"));
            Assert.Throws<IndexOutOfRangeException>(() => installed < new IxvanorProduct("RhinoNest", "4.2"));
        }

        [Fact]
        public void UpdaterDataIsWrittenAsARequestAndReadBackFromAResponse()
        {
            var product = new IxvanorProduct("RhinoNest", "4.0.0.1");
            var json = RequestParser<DataUpdaterRequest>.Parse(4, new DataUpdaterRequest(product, "stable", 7));
            Assert.Contains("\"version\":4", json);
            Assert.Contains("\"product\":{\"name\":\"RhinoNest\",\"version\":\"4.0.0.1\"}", json);
            Assert.Contains("\"rhino\":7", json);

            var response = ResponseParser<DataUpdaterResponse>.ParseResponse(
                "{\"result\":\"ok\",\"data\":{\"newVersionAvailable\":true,\"url\":\"https://host/setup\",\"product\":{\"name\":\"RhinoNest\",\"version\":\"4.1.0.0\"}}}");
            Assert.Equal("ok", response.Result);
            Assert.True(response.Data.NewVersionAvailable);
            Assert.Equal("https://host/setup", response.Data.Url);
            Assert.True(response.Data.Product > product);

            var broken = ResponseParser<DataUpdaterResponse>.ParseResponse("<html>busy</html>");
            Assert.NotEqual("ok", broken.Result);
        }

        [Fact]
        public void AnalyticsRequestKeepsTheCommandsThatWereRun()
        {
            var history = new System.Collections.Generic.List<string> { "RhinoNest", "RhinoNestOffset" };
            var request = new DataAnalyticsRequest(new IxvanorProduct("RhinoNest", "4.0.0.1"), "SN-1", "default", history);
            history.Clear();
            var json = RequestParser<DataAnalyticsRequest>.Parse(2, request);
            Assert.Contains("\"commands\":[\"RhinoNest\",\"RhinoNestOffset\"]", json);
            Assert.Contains("\"serialNumber\":\"SN-1\"", json);
        }

        [Fact]
        public void ASettingIsSavedAndReadBackThroughRegister()
        {
            const string key = "RhinoNestTests";
            Assert.True(Register.SaveOnCu(key, "Language", "1031"));
            Assert.True(Register.ExistsOnCu(key));
            Assert.Equal("1031", Register.LoadOnCu(key, "Language"));
            Assert.True(Register.RemoveOnCu(key, "Language"));
            Assert.Null(Register.LoadOnCu(key, "Language"));
            Assert.False(Register.RemoveOnCu(key, null));
        }

        [Fact]
        public async Task UpdateCheckAndAnalyticsSendEndInTheirFailurePaths()
        {
            // The update check's form field name and address are hidden texts, so they come out
            // empty: the request cannot be built and the task fails without calling back.
            var called = false;
            var check = IxvanorUpdater.CheckUpdates(4, new DataUpdaterRequest(new IxvanorProduct("RhinoNest", "4.0.0.1"), "", 7), r => called = true);
            await Assert.ThrowsAnyAsync<ArgumentException>(() => check);
            Assert.False(called);

            // The analytics server cannot be reached from here: the send comes back as a failure.
            ResponseParser<DataAnalyticsResponse> reported = null;
            var request = new DataAnalyticsRequest(new IxvanorProduct("RhinoNest", "4.0.0.1"), "", "", new System.Collections.Generic.List<string> { "RhinoNest" });
            var result = await IxvanorAnalytics.SendAnalytics(2, request, r => reported = r);
            Assert.NotEqual("ok", result.Result);
            Assert.Same(result, reported);

            var missing = await IxvanorAnalytics.SendLog("/no/such/log.json");
            Assert.Equal("404", missing.Error.Code);
        }

        [Fact]
        public void AlertShowsTheNewVersionAndDownloadingShowsItsProgress() => Ui.Run(() =>
        {
            var alert = new AlertCustom(new IxvanorProduct("RhinoNest", "4.1.0.0"), null, "https://host/setup");
            var texts = Descendants(alert).OfType<LabelX>().Select(l => l.Text).ToList();
            Assert.Contains(Localize.sA_new_version_of_RhinoNest_is_available_, texts);
            Assert.Contains(Localize.sUpdate_now___, texts);
            Assert.Null(Core.ImageResources.close);
            alert.Show(false);
            Assert.True(alert.Visible);
            alert.Close();

            var progress = new Progress<long>();
            var downloading = new Downloading(progress);
            downloading.Show();
            var bar = Descendants(downloading).OfType<ProgressBarX>().Single();
            ((IProgress<long>)progress).Report(40);
            PluginJobTests.Until(() => bar.Value == 40);
            Assert.Equal(40, bar.Value);
            ((IProgress<long>)progress).Report(100);
            PluginJobTests.Until(() => downloading.IsDisposed || !downloading.Visible);
            Assert.False(downloading.Visible);
        });

        internal static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (var grandChild in Descendants(child))
                    yield return grandChild;
            }
        }
    }
}
