/*
 * Panel that stacks one MarketBets control per entry in marketBetsList from top to bottom and
 * sizes itself to fit. Bet counting and data clearing are delegated to PendingBetsPanelCommands,
 * which receives the panel itself.
 */
using FenleVio.Controls.PendingBets.MarketBets;
using FenleVio.CoreDataTypes;

using System;
using System.Collections.Generic;

using System.Windows.Forms;
using FenleVio.Controls.PendingBets.PendingBetsControlObjects;

namespace FenleVio.Controls.PendingBets
{
    public class PendingBetsPanel : Panel, PendingBetsPanelView
    {
        public List<MarketBets.MarketBets> MarketBetsList
        {
            get
            {
                return marketBetsList;
            }
        }

        PendingBetsPanelCommands commands = new PendingBetsPanelCommands();

        public LayoutManager LayoutManager
        {
            get;
            set;
        }

        public PendingBetsControl.PendingBetsControlDisplayOptions DisplayOptions
        {
            get;
            set;
        }
       
        public int BetCount
        {
            get
            {
                // Computed on each read by the commands object rather than stored.
                return commands.BetCount(this);
            }
        }

        List<MarketBets.MarketBets> marketBetsList = new List<MarketBets.MarketBets>();

        public PendingBetsPanel(LayoutManager layoutManager, PendingBetsControl.PendingBetsControlDisplayOptions displayOptions)
        {
            this.DoubleBuffered = true;
            this.LayoutManager = layoutManager;
            DisplayOptions = displayOptions;
        }

        /// <summary>
        /// Layout is suspended while controls are rebuilt, so the panel repositions once at
        /// ResumeLayout.
        /// </summary>
        public void DoLayout()
        {
            SuspendLayout();

            
            try
            {
                Dock = DockStyle.Top;
                Controls.Clear();
                // Existing child controls are removed before the list is re-added, so entries are
                // never duplicated.
                commands.ClearData(this);

                int top = 0;             
                
                // Each entry lays itself out first so its Height is final before it is placed. For
                // example, heights 40 and 60 put the second entry at top 40.
                foreach (MarketBets.MarketBets MarketBets in marketBetsList)
                {                  
                    MarketBets.DoLayout();
                    MarketBets.Top = top;

                    top += MarketBets.Height;
                    Controls.Add(MarketBets);
                }


                // The panel is exactly as tall as its entries, and an empty list leaves it at
                // height 0.
                Height = top;

                
            }
            catch (Exception ex)
            {
                ErrorManager.LogException("PendingBetsPanel", "DoLayout()", ex);
            }
            finally
            {
                // The parent is refreshed even when layout threw, so it repaints with whatever
                // state remains.
                if(Parent != null)
                {                              
                    Parent.Refresh();
                }           
            }

            ResumeLayout();
        }

       
    }
}
