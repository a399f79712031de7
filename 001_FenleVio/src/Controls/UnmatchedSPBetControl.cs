/*
 * Edits an unmatched SP bet held in a BetDisplayLine, where only the price limit and the
 * persistence can be changed and the stake editor stays hidden. SetData loads a line, resets the
 * editors only when the line differs, and limits the odds range based on the bet's side. Most
 * properties return defaults while no line is loaded. Submitting builds an UpdateBet task carrying
 * the new odds, and success reconciles the stake editor with the line.
 */
using FenleVio.CoreDataTypes;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FenleVio.Controls
{
    public class UnmatchedSPBetControl : BetAmendmentControl
    {
        /// <summary>
        /// Reports a lay bet when no line is loaded.
        /// </summary>
        public override BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum BetType
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L;
                }
                return BetDisplayLine.BetType;
            }
        }

        public long BetId
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return 0;
                }
                return BetDisplayLine.BetId;
            }
        }

        public Bet Bet
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return null;
                }
                return BetDisplayLine.Bet;
            }
        }

        public override Selection Selection
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return null;
                }
                return BetDisplayLine.Selection;
            }
        }

        /// <summary>
        /// Null means no data. BetInfo, BetInfoDate, StakeDisplay and NewBetSubmissionTask read it
        /// without a check, so they need SetData to have been given a non-null line.
        /// </summary>
        protected BetDisplayLine BetDisplayLine;

        public bool IsSummary
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return false;
                }
                return BetDisplayLine.IsSummary;
            }
        }

        public override bool ShowSelectionName
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return false;
                }
                return BetDisplayLine.ShowSelectionName;
            }
        }

        public BetLayoutParameters NewLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }

        /// <summary>
        /// Requires the control to be enabled. It also needs either exactly one of odds and stake
        /// changed, with the profit-ratio check passing, or a persistence different from the bet's.
        /// Changing both odds and stake fails the XOR, so only a persistence change can then enable
        /// applying.
        /// </summary>
        protected override bool CanApplyChanges
        {
            get
            {
                {
                    if (BetDisplayLine is null)
                    {
                        return false;
                    }
                    return (
                                (Enabled == true) && (((OddsControl.ValidChange ^ StakeControl.ValidChange) &&
                                    MinBetAbuseManager.ProfitRatioCorrect(OddsControl.Odds, StakeControl.Stake))
                                    ||
                                    (betPersistenceType != BetDisplayLine.BetPersistenceType))

                           );
                }
            }
        }

        /// <summary>
        /// The normal colour is used only when the odds and the stake rounded to 2 places match the
        /// line. Example: a line stake of 10.004 matches an editor stake of 10.00.
        /// </summary>
        protected override Brush ProfitLossBrush
        {
            get
            {
                if (BetDisplayLine is not null) {
                    if (BetDisplayLine.Price == OddsControl.Odds && Math.Round(BetDisplayLine.Stake, 2) == StakeControl.Stake) {
                        return base.ProfitLossBrush;
                    }
                }
                return Options.Palette.Brush("Edit Bet Changed Text");
            }
        }

        /// <summary>
        /// Same rule as CanApplyChanges, without the Enabled check.
        /// </summary>
        protected override bool ValidBet
        {
            get
            {
                if (BetDisplayLine is null)
                {
                    return false;
                }
                return
                    ((OddsControl.ValidChange ^ StakeControl.ValidChange) &&
                    MinBetAbuseManager.ProfitRatioCorrect(OddsControl.Odds, StakeControl.Stake))
                    ||
                    (betPersistenceType != BetDisplayLine.BetPersistenceType);
            }
        }

        protected override bool ShowBetInfo
        {
            get
            {
                if (BetDisplayLine is null)
                    return false;
                return BetDisplayLine.ShowBetInfo;
            }
        }

        protected override string BetInfo
        {
            get
            {
                return BetDisplayLine.BetInfo();
            }
        }

        protected override string BetInfoDate
        {
            get
            {
                // The "Bet Placed:" prefix is added in every layout except List.
                return (br.LayoutType != LayoutManager.BetLayoutTypeEnum.List ? TranslationManager.Translate("Bet Control", "Bet Placed") + ": " : "") + BetDisplayLine.PlacedDateDisplay();
            }
        }

        protected override BetfairAPI.TaskBase.BetfairAPITask NewBetSubmissionTask
        {
            get
            {
                // Only the bet and the new odds are sent, and the stake is not part of the
                // request.
                return new BetfairAPIImplementations.UpdateBet(BetDisplayLine.Bet, OddsControl.Odds, BetfairAPIImplementations.UpdateBetSource.UNMATCHED_SP_BET_CONTROL);
            }
        }

        /// <summary>
        /// The stake editor is always hidden, and the odds editor is shown only when the odds are
        /// not hidden. The getter reports only the odds editor.
        /// </summary>
        public override bool ShowControls
        {
            set
            {
                if (hideOdds == false)
                {
                    OddsControl.Visible = value;
                }
                StakeControl.Visible = false;
            }
            get
            {
                return OddsControl.Visible;
            }
        }
        public bool HideOdds
        {
            get { return hideOdds; }
        }
        /// <summary>
        /// Set by SetData when the line's price is 0.
        /// </summary>
        private bool hideOdds;


        protected override BetLayoutParameters NewBetLayoutParameters
        {
            get
            {
                return new BetLayoutParameters(this);
            }
        }

        public override string StakeDisplay
        {
            get
            {
                return TranslationManager.CurrencyDisplay(BetDisplayLine.Stake);
            }
        }

        /// <summary>
        /// Returns 0 for invalid input or a zero price, and back bets use the base calculation. For
        /// a lay bet with stake 10 at odds 3, the result is 10 / 2 = 5 in Profit_Liability mode,
        /// otherwise 5 + Stake (15 if the stake editor holds 10).
        /// </summary>
        protected override double ProfitLoss
        {
            get
            {
                if ((OddsControl.ValidOdds == false) || (StakeControl.ValidStake == false))
                {
                    return 0;
                }
                if (BetDisplayLine.Price == 0)
                {
                    return 0;
                }
                if (BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B)
                {
                    return base.ProfitLoss;
                }
                if (BetsControl.BetDisplayOptions.BetTotalDisplay == LayoutManager.BetTotalDisplayEnum.Profit_Liability)
                {
                    return (BetDisplayLine.Stake / (OddsControl.Odds - 1));
                }
                return (BetDisplayLine.Stake / (OddsControl.Odds - 1)) + Stake;
            }
        }

        protected override bool IsSP
        {
            get
            {
                return true;
            }
        }

        public bool HasData
        {
            get
            {
                return BetDisplayLine != null;
            }
        }

        /// <summary>
        /// The odds editor is created in UpdateBets mode.
        /// </summary>
        public UnmatchedSPBetControl(LayoutManager layout_manager, UnmatchedSPBetsControl.UnmatchedSPBetDisplayOptions options) : base(layout_manager, options, OddsControl.OddsControlType.UpdateBets)
        {
        }

        /// <summary>
        /// A null line hides the control and clears the data. The editors are reset only when the
        /// line differs by Equals, so edits in progress survive repeated SetData calls with an
        /// equal line. Layout runs in every non-null case.
        /// </summary>
        protected void SetDataInternal(BetDisplayLine bdl)
        {
            if (bdl is null)
            {
                Visible = false;
                BetDisplayLine = null;
                return;
            }

            if (BetDisplayLine is null || !BetDisplayLine.Equals(bdl))
            {
                OddsControl.Enabled = true;
                Enabled = true;
                StakeControl.Visible = true;
                BetDisplayLine = bdl;
                OddsControl.Odds = BetDisplayLine.Price;
                StakeControl.Stake = Math.Round(BetDisplayLine.Stake, 2);
                Name = BetDisplayLine.Key;
                betPersistenceType = BetDisplayLine.BetPersistenceType;
                betType = bdl.BetType;
            }
            DoLayout();
        }

        /// <summary>
        /// The stake editor is hidden after the internal reset, which had made it visible.
        /// </summary>
        public virtual void SetData(BetDisplayLine bdl)
        {
            SetDataInternal(bdl);

            if (bdl is null)
            {
                return;
            }
            StakeControl.Visible = false;

            if (BetDisplayLine is not null)
            {
                hideOdds = (bdl.Price == 0);

                // A back bet may only move down, from the market's lowest odds up to its own
                // price. A lay bet may only move up, from its price to the market's highest odds.
                // Example: a back bet at 4.0 is limited to the lowest odds through 4.0.
                // UnmatchedBetControl and zero-price lines get the full range.
                if (this is UnmatchedBetControl == false && bdl.Price != 0)
                {
                    OddsControl.MinOdds = bdl.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.B ? LayoutManager.Market.OddsManager.LowestOdds : bdl.Price;
                    OddsControl.MaxOdds = bdl.BetType == BetfairAPI.Betfair.Sports.Exchange.BetTypeEnum.L ? LayoutManager.Market.OddsManager.HighestOdds : bdl.Price;
                }
                else
                {
                    OddsControl.MinOdds = LayoutManager.Market.OddsManager.LowestOdds;
                    OddsControl.MaxOdds = LayoutManager.Market.OddsManager.HighestOdds;
                }
            }
            DoLayout();
        }

        /// <summary>
        /// A larger edited stake is written back to the line, and otherwise the editor is reset to
        /// the line's rounded stake. After that, the enabled state and cursor that SubmitBet
        /// changed are restored.
        /// </summary>
        protected override void OnSubmitBetSuccess(BetfairAPI.TaskBase.BetfairAPITask task)
        {
            if (BetDisplayLine is not null)
            {
                if (StakeControl.Stake > BetDisplayLine.Stake)
                {
                    BetDisplayLine.Stake = StakeControl.Stake;
                }
                else
                {
                    StakeControl.Stake = Math.Round(BetDisplayLine.Stake, 2);
                }
            }
            Cursor = Cursors.Default;
            Enabled = true;
        }

        /// <summary>
        /// Does nothing, so a click on the cancel area has no effect for this control.
        /// </summary>
        public override void CancelBet()
        {
        }

        /// <summary>
        /// Layout is skipped until a line is loaded. OnInvalidated and CreateBackgroundBitmap both
        /// reach this method.
        /// </summary>
        public override void DoLayout()
        {
            if (BetDisplayLine is null)
            {
                return;
            }
            base.DoLayout();
        }
    }
}
