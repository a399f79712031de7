/*
 * Holds one selection's own settings for three bet tools (fill or kill, tick offset and stop
 * loss), each an on/off flag plus a number, seeded from the global bet-tool options at
 * construction. Lookups and setters map the tool enum to the matching setting, falling back to
 * tick offset or fill or kill for values they do not test. StopLossTicks chooses between the
 * global and the selection value according to UseGlobalTools.
 */
using System.Collections.Generic;
using FenleVio.Options;
namespace FenleVio.CoreDataTypes
{   
    public class SelectionToolsSettings
    {
        public enum SelectionToolEnum
        {
            FillOrKill = 0,
            TickOffset = 1,
            StopLoss = 2
        }
        public readonly SelectionToolSetting FillOrKill = new SelectionToolSetting(SelectionToolEnum.FillOrKill);
        public readonly SelectionToolSetting TickOffset = new SelectionToolSetting(SelectionToolEnum.TickOffset);
        public readonly SelectionToolSetting StopLoss = new SelectionToolSetting(SelectionToolEnum.StopLoss);
        
        /// <summary>
        /// Copies each global tool's active flag and number into this selection once. The number is
        /// seconds for fill or kill, ticks for tick offset and stop-loss ticks for stop loss.
        /// </summary>
        public SelectionToolsSettings()
        {
            FillOrKill.Active.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.FillOrKillOptions.Active.Value;
            FillOrKill.Number.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.FillOrKillOptions.seconds.Value;
            TickOffset.Active.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.TickOffsetOptions.Active.Value;
            TickOffset.Number.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.TickOffsetOptions.ticks.Value;
            StopLoss.Active.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.StopLossOptions.Active.Value;
            StopLoss.Number.Value = FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.StopLossOptions.StopLossTicks.Value;
        }
        
        /// <summary>
        /// FillOrKill and StopLoss are matched explicitly; TickOffset and any other value return
        /// TickOffset.
        /// </summary>
        public SelectionToolSetting GetSelectionToolSetting(SelectionToolEnum SelectionTool)
        {
            if (SelectionTool == SelectionToolEnum.FillOrKill)
            {
                return FillOrKill;
            }
            else if (SelectionTool == SelectionToolEnum.StopLoss)
            {
                return StopLoss;
            }
            else
            {
                return TickOffset;
            }
        }
        /// <summary>
        /// Returns the global drop-list choices for the tool, with the same fallback to tick
        /// offset.
        /// </summary>
        public List<int> GetDropList(SelectionToolEnum SelectionTool)
        {
            if (SelectionTool == SelectionToolEnum.FillOrKill)
            {
                return FenleVio.Options.ApplicationOptionsManager.BetToolsDropListOptions.FillOrKill;
            }
            else if (SelectionTool == SelectionToolEnum.StopLoss)
            {
                return FenleVio.Options.ApplicationOptionsManager.BetToolsDropListOptions.StopLoss;
            }
            else
            {
                return FenleVio.Options.ApplicationOptionsManager.BetToolsDropListOptions.TickOffset;
            }
        }
        /// <summary>
        /// Matches on the argument's tool, defaulting to FillOrKill, and copies only its Number
        /// into this instance's setting; the argument's Active flag is ignored.
        /// </summary>
        public void SetSelectionToolNumber(SelectionToolSetting selectionToolSetting)
        {
            SelectionToolSetting toolSetting = FillOrKill;
            if (selectionToolSetting.SelectionTool == SelectionToolEnum.StopLoss)
            {
                toolSetting = StopLoss;
            }
            if (selectionToolSetting.SelectionTool == SelectionToolEnum.TickOffset)
            {
                toolSetting = TickOffset;
            }
            toolSetting.Number.Value = selectionToolSetting.Number.Value;
        }
        /// <summary>
        /// Same mapping as above, defaulting to FillOrKill, but it sets only Active.
        /// </summary>
        public void SetSelectionToolState(SelectionToolEnum SelectionTool, bool value)
        {
            SelectionToolSetting toolSetting = FillOrKill;
            if (SelectionTool == SelectionToolEnum.StopLoss)
            {
                toolSetting = StopLoss;
            }
            if (SelectionTool == SelectionToolEnum.TickOffset)
            {
                toolSetting = TickOffset;
            }
            toolSetting.Active.Value = value;
        }
       
        /// <summary>
        /// While UseGlobalTools is true, the global tick count is used and the selection's own
        /// number is ignored.
        /// </summary>
        public int StopLossTicks
        {
            get
            {
                if (FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.UseGlobalTools == true)
                {
                    return FenleVio.Options.ApplicationOptionsManager.BetToolsOptions.StopLossOptions.StopLossTicks.Value;
                }
                else
                {
                    return StopLoss.Number.Value;
                }
            }
        }
        
        /// <summary>
        /// Turns all three tools off and keeps their numbers.
        /// </summary>
        public void CancelTools()
        {
            FillOrKill.Active.Value = false;
            TickOffset.Active.Value = false;
            StopLoss.Active.Value = false;
        }
        public class SelectionToolSetting
        {
            public readonly SelectionToolEnum SelectionTool;
            public readonly BOOL Active = new BOOL();
            public readonly EnhancedType<int> Number = new EnhancedType<int>();
            public SelectionToolSetting(SelectionToolEnum selectionTool)
            {
                this.SelectionTool = selectionTool;
            }
            
            /// <summary>
            /// Two-letter tool code followed by the number, such as "SL 5" for stop loss at 5.
            /// </summary>
            public string ToolText
            {
                get
                {
                    if (SelectionTool == SelectionToolEnum.FillOrKill)
                    {
                        return "FK " + Number.Value.ToString();
                    }
                    else if (SelectionTool == SelectionToolEnum.StopLoss)
                    {
                        return "SL " + Number.Value.ToString();
                    }
                    else
                    {
                        return "TO " + Number.Value.ToString();
                    }
                }
            }
        }
    }
}
