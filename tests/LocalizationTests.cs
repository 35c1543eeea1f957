using System.Globalization;
using System.Threading;
using RNLocalization;
using Xunit;

namespace Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LocalizeGivesTheDesignersTexts()
        {
            Assert.Equal("RhinoNest", Localize.AplicationTitle);
            Assert.Equal("Select curves to export", Localize.sSelect_curves_to_export);
            Assert.Equal("Please , select a sheet before starting the nesting.\n", Localize.sPlease_select_a_sheet_before_starting_the_nesting_);
        }

        [Theory]
        [InlineData(3082, "es")]
        [InlineData(0, "en")]
        public void LocalizeModulePicksTheCultureOfEachLanguage(int languageId, string culture)
        {
            var before = Thread.CurrentThread.CurrentUICulture;
            try
            {
                LocalizeModule.SetCurrentCulture(languageId);
                Assert.Equal(CultureInfo.GetCultureInfo(culture), Thread.CurrentThread.CurrentUICulture);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }
    }
}
