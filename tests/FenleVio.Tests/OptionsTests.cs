/*
 * Round-trips the shared option objects held by ApplicationOptionsManager through their save and
 * load calls, and checks that a missing options file yields the defaults. It also saves, reloads
 * and deletes named layout and colour schemes through ProfileSchemeManager and
 * ColourSchemeManager. Each test changes a setting on a shared instance, saves it, then changes it
 * back or loads a fresh copy, and asserts that the saved value returns. Most tests put their
 * changes back afterwards, because the same instances serve every other test.
 */
using System.Drawing;
using System.IO;
using FenleVio.Options;
using Xunit;

namespace FenleVio.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void OptionsSaveAndLoadBack()
        {
            BetToolsOptions tools = ApplicationOptionsManager.BetToolsOptions;
            tools.CancelOnMarketHedge.Value = true;
            tools.TickOffsetOptions.Active.Value = true;
            tools.SaveCoreOptions();
            LadderOptions ladder = ApplicationOptionsManager.LadderOptions;
            ladder.ChartDirection.Value = LadderOptions.ChartDirectionEnum.Right_To_Left;
            ladder.SaveCoreOptions();

            // Loaded into fresh instances rather than the shared ones, so the asserts prove the
            // values came from what SaveCoreOptions wrote and not from memory.
            BetToolsOptions loadedTools = BetToolsOptions.LoadCoreOptions(new BetToolsOptions());
            LadderOptions loadedLadder = LadderOptions.LoadCoreOptions(new LadderOptions());

            Assert.True(loadedTools.CancelOnMarketHedge);
            Assert.True(loadedTools.TickOffsetOptions.Active);
            Assert.Equal(LadderOptions.ChartDirectionEnum.Right_To_Left, loadedLadder.ChartDirection.Value);
            // Clears both flags and saves again, so later runs and other tests start from the
            // stored defaults.
            tools.CancelOnMarketHedge.Value = tools.TickOffsetOptions.Active.Value = false;
            tools.SaveCoreOptions();
        }

        [Fact]
        public void AMissingFileGivesTheDefaults()
        {
            // A random name in the temp folder gives a path that does not exist, so Load has to
            // fall back to the defaults of the instance passed in.
            BetToolsOptions defaults = BetToolsOptions.Load(new BetToolsOptions(), Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));
            Assert.False(defaults.CancelOnMarketHedge);
            Assert.True(defaults.UseGlobalTools);
        }

        [Fact]
        public void ALayoutIsSavedLoadedAndDeleted()
        {
            BetToolsOptions tools = ApplicationOptionsManager.BetToolsOptions;
            tools.ShowTickOffsetAsPending.Value = true;
            ProfileSchemeManager.SaveScheme("Test Layout");
            Assert.Contains("Test Layout", ProfileSchemeManager.LayoutSchemes);

            // Cleared after saving, so only LoadScheme can make the following assert pass.
            tools.ShowTickOffsetAsPending.Value = false;
            ProfileSchemeManager.LoadScheme("Test Layout");
            Assert.True(tools.ShowTickOffsetAsPending);

            ProfileSchemeManager.DeleteScheme("Test Layout");
            Assert.DoesNotContain("Test Layout", ProfileSchemeManager.LayoutSchemes);
        }
    
        [Fact]
        public void AColourSchemeIsSavedAndLoadedBack()
        {
            // Kept so the colour can be restored twice: before loading, so the load alone must
            // bring the test colour back, and again at the end.
            Color text = Palette.Colour("Header Text");
            Palette.SetColour("Header Text", Color.FromArgb(12, 34, 56), false);
            ColourSchemeManager.SaveCustomScheme("Test Colours");
            Assert.Contains("Test Colours", ColourSchemeManager.CustomSchemes);

            Palette.SetColour("Header Text", text, false);
            ColourSchemeManager.LoadCustomScheme("Test Colours");
            Assert.Equal(Color.FromArgb(12, 34, 56).ToArgb(), Palette.Colour("Header Text").ToArgb());
            Palette.SetColour("Header Text", text, false);
        }
    }
}
