/*
 * Builds an options drop-down for race markets whose items are bound to shared application and
 * ladder option values, and decides on each SetMenu call what is shown. The constructor adds the
 * items in a fixed order, and SetMenu relies on that order, by index, to show or hide the
 * saddlecloth and stall entries.
 */
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Controls;

namespace FenleVio.Options
{
    /// <summary>
    /// Horse Racing specific options menu (Silks, Saddlecloth, Stall Number)
    /// </summary>
    public class HorseRacingOptions : FenleVioToolStripMenuItem<IMarketSuscriber>
    {
        public HorseRacingOptions(IMarketSuscriber IMarketSuscriber) : 
            base(IMarketSuscriber, TranslationManager.Translate("Market Control", "Options"))
        {
            ImageKey = "38";
            // Silks, Saddlecloth and Stall must stay at indices 0, 1 and 2, because SetMenu
            // toggles indices 1 and 2 directly.
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowSilks, TranslationManager.Translate("Market Control", "Silks")));
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowSaddleColth, TranslationManager.Translate("Market Control", "Saddlecloth Number")));
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.ShowStallDraw, TranslationManager.Translate("Market Control", "Stall Number")));

            // The ladder-only item is added after index 2, so it never shifts the indices SetMenu
            // uses.
            if (IMarketSuscriber is Ladders)
            {
                // In ToolStrip text a single ampersand marks a mnemonic, so "&&" shows a literal
                // ampersand.
                DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.LadderOptions.ShowJockeyTrainer, TranslationManager.Translate("Market Control", "Jockey && Trainer")));
            }

            DropDownItems.Add(new ToolStripSeparator());
            DropDownItems.Add(new EnhancedTypeEnumSubMenu<ApplicationOptions.OnRunnersRemovedEnum>(ApplicationOptionsManager.ApplicationOptions.OnRunnersRemoved, TranslationManager.Translate("Market Control", "On Removed Runner.."), "Market Control", "46"));
            DropDownItems.Add(new EnhancedTypeBoolMenuItem(ApplicationOptionsManager.ApplicationOptions.RemovedRunnerNotification, TranslationManager.Translate("Market Control", "Removed Runner Notification")));
        }

        public override void SetMenu()
        {
            // With no market the menu is hidden and base.SetMenu is skipped.
            if (MenuObject.Market == null)
            {
                Visible = false;
                return;
            }
            
            // Show for Horse Racing, Greyhound Racing (and virtuals)
            Visible = MenuObject.Market.EventTypeId == 7 || 
                      MenuObject.Market.EventTypeId == 4339 || 
                      MenuObject.Market.EventTypeId == 100004 || 
                      MenuObject.Market.EventTypeId == 100008;
            
            // Horse-specific options only for horse racing
            DropDownItems[1].Visible = DropDownItems[2].Visible = 
                MenuObject.Market.EventTypeId == 7 || MenuObject.Market.EventTypeId == 100004;
            
            // For example, EventTypeId 4339 leaves the menu visible, hides items 1 and 2, and
            // picks image "79".
            ImageKey = MenuObject.Market.EventTypeId == 7 || MenuObject.Market.EventTypeId == 100004 ? "38" : "79";
            base.SetMenu();
        }
    }
}
