/*
 * Builds the "Footer Layout" submenu of the in-play options menu. It has two items, each made from
 * one footer setting on the options object passed in: matched bets, then unmatched bets.
 */
using FenleVio.CoreDataTypes;
using static FenleVio.Controls.InRunning.InRunningForm;

namespace FenleVio.Controls.InRunning
{
    public class FooterLayoutMenu : FenleVioToolStripMenuItem<InRunningFormOptions>
    {
        public FooterLayoutMenu(InRunningFormOptions options) : base(options, TranslationManager.Translate("In-Play Interface", "Footer Layout"), null)
        {
            ImageKey = "231";

            // Items appear in the order they are added.
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.FooterMatchedBets, TranslationManager.Translate("In-Play Interface", "Matched Bets")));
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(options.FooterUnmatchedBets, TranslationManager.Translate("In-Play Interface", "Unmatched Bets")));
        }
    }
}
