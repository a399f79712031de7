using System;
using System.Drawing;
using System.Windows.Forms;
using FenleVio.CoreDataTypes;
using FenleVio.Options;
using BetfairAPI.Betfair.Sports.Exchange;
using Market = FenleVio.CoreDataTypes.Market;

namespace FenleVio.Controls
{
	/// <summary>
	/// A text box for an amount, read through its staking type (stake, liability, payout ...).
	/// Enter applies the amount (the owner submits on its key up); the box may hold "NET" for the runner's net stake.
	/// </summary>
	public class StakeControl : TextBox
	{
		public readonly EnhancedType<StakingTypeEnum> StakingType = new EnhancedType<StakingTypeEnum>(StakingTypeEnum.Stake);
		public readonly VoidEvent ApplyChanges = new VoidEvent();
		public readonly VoidEvent SubmitBet = new VoidEvent();
		public readonly VoidEvent OnStakeChange = new VoidEvent();
		/// <summary>
		/// Asks the owner which market the amount is for.
		/// </summary>
		public readonly ObjectEvent<Market> MyMarket = new ObjectEvent<Market>();
		public double NET_Stake;
		private double stake;
		private double baseline;

		public StakeControl()
		{
			TextAlign = HorizontalAlignment.Right;
			Stake = 2;
			// The drop-down presets of the box's staking type; choosing one applies it as Enter does.
			ContextMenuStrip = new ContextMenuStrip();
			ContextMenuStrip.Opening += (sender, e) =>
			{
				ContextMenuStrip.Items.Clear();
				foreach (double amount in DefaultStakes.StakeList(StakingType.Value))
				{
					ContextMenuStrip.Items.Add(amount.ToString(), null, (o, a) => { Stake = amount; ApplyChanges.TriggerEvent(); });
				}
				e.Cancel = ContextMenuStrip.Items.Count == 0;
			};
		}

		/// <summary>
		/// The amount typed; "NET" reads as the size of the net stake. Setting it also resets the
		/// baseline, so ValidChange is false right afterwards.
		/// </summary>
		public double Stake
		{
			get
			{
				if (Text == "NET") return Math.Round(Math.Abs(NET_Stake), 2);
				double value;
				if (double.TryParse(Text, out value)) stake = value;
				return stake;
			}
			set
			{
				stake = baseline = Math.Round(value, 2);
				Text = stake.ToString();
			}
		}

		public bool ValidStake
		{
			get
			{
				if (Text == "NET") return Math.Round(NET_Stake, 2) != 0;
				double value;
				return double.TryParse(Text, out value) && value > 0;
			}
		}

		public bool ValidChange
		{
			get { return ValidStake && Stake != baseline; }
		}

		/// <summary>
		/// Starting price bets take a back stake of at least 2 and a lay liability of at least 10.
		/// </summary>
		public bool ValidSPStake(BetTypeEnum betType)
		{
			return ValidStake && Stake >= (betType == BetTypeEnum.B ? 2 : 10);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			OnStakeChange.TriggerEvent();
		}

		/// <summary>
		/// Only digits, the decimal separator and editing keys go into the box; the letters are
		/// the ladder's shortcut keys, which its owner reads from this event.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			e.Handled = !char.IsDigit(e.KeyChar) && !char.IsControl(e.KeyChar) && e.KeyChar.ToString() != TranslationManager.DecimalSeparator;
			base.OnKeyPress(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.SuppressKeyPress = true;
				ApplyChanges.TriggerEvent();
			}
			base.OnKeyDown(e);
		}

		public static string StakingTypeLetter(StakingTypeEnum stakingType)
		{
			switch (stakingType)
			{
				case StakingTypeEnum.Liability: return "L";
				case StakingTypeEnum.Tick_Profit: return "T";
				case StakingTypeEnum.Book_Profit: return "B";
				case StakingTypeEnum.Payout: return "P";
				case StakingTypeEnum.Exposure: return "E";
				default: return "S";
			}
		}

		public static Color StakingTypeBackColorDark(StakingTypeEnum stakingType)
		{
			switch (stakingType)
			{
				case StakingTypeEnum.Liability: return Color.DarkRed;
				case StakingTypeEnum.Tick_Profit: return Color.DarkOrange;
				case StakingTypeEnum.Book_Profit: return Color.DarkGreen;
				case StakingTypeEnum.Payout: return Color.DarkViolet;
				case StakingTypeEnum.Exposure: return Color.DarkSlateGray;
				default: return Color.DarkBlue;
			}
		}

		/// <summary>
		/// Turns an amount of the given staking type into the stake to bet at price. The bet type
		/// passed is the side opposite the bet (callers pass it so), so B means a lay bet.
		/// Liability: a lay risks stake*(price-1). Payout: stake*price returned. Exposure: the
		/// winnings stake*(price-1) either side. Tick profit: the profit of a one-tick move. Book
		/// profit: the amount won if the bet is traded out at the best opposite price.
		/// </summary>
		public static double GetEnhancedStake(BetTypeEnum oBetType, Market market, double price, double amount, StakingTypeEnum stakingType)
		{
			if (price <= 1) return Math.Round(amount, 2);
			double result = amount;
			switch (stakingType)
			{
				case StakingTypeEnum.Liability:
					result = oBetType == BetTypeEnum.B ? amount / (price - 1) : amount;
					break;
				case StakingTypeEnum.Payout:
					result = amount / price;
					break;
				case StakingTypeEnum.Exposure:
					result = amount / (price - 1);
					break;
				case StakingTypeEnum.Tick_Profit:
				case StakingTypeEnum.Book_Profit:
					double next = market == null ? price + 0.01 : (oBetType == BetTypeEnum.L ? market.OddsManager.PreviousIncrement(price) : market.OddsManager.NextIncrement(price));
					if (stakingType == StakingTypeEnum.Book_Profit && market != null) next = oBetType == BetTypeEnum.L ? market.OddsManager.LowestOdds : market.OddsManager.HighestOdds;
					double move = Math.Abs(price - next);
					// Traded out at next, the bet wins stake*move/next.
					if (move > 0) result = amount * next / move;
					break;
			}
			return Math.Round(result, 2);
		}
	}
}

namespace FenleVio.Controls.Dutching
{
	/// <summary>
	/// The multi bet tool's stake and profit boxes: a plain stake box.
	/// </summary>
	public class StakeControl : FenleVio.Controls.StakeControl
	{
	}
}
