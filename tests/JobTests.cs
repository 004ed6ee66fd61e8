using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>One test a job (design.md section 3), through the plug-in as the host joins it.</summary>
    public class JobTests
    {
        [Fact]
        public void Start_ShowsToolbarTabAndStatusBar_OtherControlNamesGiveNull()
        {
            using (Harness h = new Harness())
            {
                Assert.Equal(new[] { "Session: AGT_MEASUREMENT_TYPE_NONE" }, h.TabTitles);
                Assert.Equal("No data", h.RecordCount);
                Assert.Null(h.Model.CreateControl("Other"));
            }
        }

        [Fact]
        public void RetrieveData_ReportsProgressAndFillsSessionViews()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                Assert.Equal("Session: AGT_MEASUREMENT_TYPE_ALL", h.Tabs.SelectedTabPage.Text);
                Assert.Equal(30, h.Rows().Length);
                Assert.EndsWith("30 Filtered Rows | 30 Total Rows", h.RecordCount);
            }
        }
    }
}
