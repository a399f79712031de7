/*
 * View contract for one market's group of pending bet controls. It exposes the child controls,
 * layout manager, display options, market identity and status, the header, and whether the market
 * has no bets.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace FenleVio.Controls.PendingBets.MarketBets
{
    public interface MarketBetsView
    {
        List<BetControlView> BetControls { get; }
        LayoutManager LayoutManager { get; }
        FenleVio.Controls.PendingBets.PendingBetsControlObjects.PendingBetsControl.PendingBetsControlDisplayOptions DisplayOptions { get; }
        FenleVio.CoreDataTypes.Market Market { get; set; }
        BetfairAPI.DataTypes.MarketKey MarketKey { get; }
        BetfairAPI.MarketStatusEnum MarketStatus { get; }
        Control.ControlCollection Controls { get; }
        MarketBetHeader Header { get; }
        bool EmptyMarket { get; }
    }
}
