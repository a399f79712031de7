using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls.MarketLabels
{
    /// <summary>
    /// A label of the grid header or book row that shows one figure of a market; Update takes it
    /// from the market (an empty text without one).
    /// </summary>
    public abstract class MarketLabel : Label
    {
        protected abstract string GetText(Market market);

        public virtual void Update(Market market)
        {
            Text = market == null ? "" : GetText(market);
        }
    }

    /// <summary>
    /// The back book percentage.
    /// </summary>
    public class BookBackLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayBookBack;
        }
    }

    /// <summary>
    /// The lay book percentage.
    /// </summary>
    public class BookLayLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayBookLay;
        }
    }

    public class WinnersLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayWinners;
        }
    }

    /// <summary>
    /// How many selections are shown and how many the market has.
    /// </summary>
    public class SelectionsLabel : MarketLabel
    {
        private SelectionDisplayManager SelectionDisplayManager;

        public void Set_SelectionDisplayManager(SelectionDisplayManager selectionDisplayManager)
        {
            SelectionDisplayManager = selectionDisplayManager;
        }

        protected override string GetText(Market market)
        {
            int shown = SelectionDisplayManager == null ? market.Selections.Count : SelectionDisplayManager.DisplayCount();
            return TranslationManager.Translate("Market Control", "Selections") + ": " + shown + " (" + market.Selections.Count + ")";
        }
    }

    /// <summary>
    /// The market's profit once hedged, in the colour of its sign.
    /// </summary>
    public class BookProfitLossLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayBookProfitLoss;
        }

        public override void Update(Market market)
        {
            base.Update(market);
            if (market != null)
                ForeColor = PLDisplayInfo.GetProfitLossNet(market.BookProfitLoss, market) >= 0 ? Palette.Colour("Positive Value Color") : Palette.Colour("Negative Value Color");
        }
    }

    /// <summary>
    /// The count down to the start, the in-play clock or the status.
    /// </summary>
    public class MarketStatusLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayMarketStatus;
        }
    }

    public class MarketTimeLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayMarketTime;
        }
    }

    public class TotalMatchedLabel : MarketLabel
    {
        protected override string GetText(Market market)
        {
            return market.DisplayTotalMatched;
        }
    }
}
