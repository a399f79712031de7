/*
 * A one-row status strip that shows the available account balance, a client id and the current
 * market's country flag or code, and keeps a session alive. Logging in starts two timers: one
 * polls account funds and one sends a keep-alive request. A balance-changed event writes the new
 * figure into the label. SetMarket, SetSelection and SetNoMarket store the current market, and
 * DoLayout recomputes which labels and flags are visible from that market and the option values.
 * Clicking most parts of the strip requests a funds refresh.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
public class MainInfoPanelBalanceControl : System.Windows.Forms.UserControl
{
	/// <summary>
	/// Polls funds at the minimum delay from the API call options; it is only started by
	/// OnLoggedIn.
	/// </summary>
	readonly System.Windows.Forms.Timer AccountFundsTimer = new System.Windows.Forms.Timer();
	readonly System.Windows.Forms.Timer KeepAliveTimer = new System.Windows.Forms.Timer();

	/// <summary>
	/// Null means no market is shown; DoLayout branches on this.
	/// </summary>
	private FenleVio.CoreDataTypes.Market Market = null;

	public MainInfoPanelBalanceControl ()
	{
		InitializeComponent();

		// Timer intervals are in milliseconds.
		AccountFundsTimer.Interval = ApplicationOptionsManager.APICallOptions.Funds.MinimumDelay.Value;

		//we need to listen for logon
		frmMain.LoggedIn.OnChanged.EventHandlers += OnLoggedIn; 

		Market.BetsChanged.EventHandlers += OnMarketBetsChanged;

		this.ClientIdLabel.Text = TranslationManager.Translate("Misc Controls", "Client ID : " );

		DoLayout();

		// 900000 ms, so a keep-alive fires every fifteen minutes once started.
		KeepAliveTimer.Interval = 900000;

		// Exceptions are swallowed, so a missing or unreadable icon file leaves the designer's
		// image in place; nationalities without a case also keep that image.
		try
		{
			switch (ApplicationOptionsManager.ApplicationOptions.Nationality.Value)
			{
				case ApplicationOptions.NationalityEnum.Romanian:
					System.Drawing.Icon ukic = new System.Drawing.Icon(frmMain.IconsDir + @"International\Romania.ICO", new Size (16, 16));
					UKFlag.Image = ukic.ToBitmap();
					break;

				case ApplicationOptions.NationalityEnum.Sweden:
					System.Drawing.Icon rodic = new System.Drawing.Icon(frmMain.IconsDir + @"International\Sweden.ICO", new Size (16, 16));
					UKFlag.Image = rodic.ToBitmap();
					break;

				case ApplicationOptions.NationalityEnum.NewZealand:
					System.Drawing.Icon aic = new System.Drawing.Icon(frmMain.IconsDir + @"International\New Zealand.ICO", new Size (16, 16));
					UKFlag.Image = aic.ToBitmap();
					break;

				case ApplicationOptions.NationalityEnum.Brasil:
					System.Drawing.Icon bic = new System.Drawing.Icon(frmMain.IconsDir + @"International\Brazil.ico", new Size (16, 16));
					UKFlag.Image = bic.ToBitmap();
					break;
			}
		}
		catch(Exception)
		{
		}
	}

	/// <summary>
	/// Each call replaces the tick and change handlers, so they are attached only once.
	/// </summary>
	public void OnLoggedIn ()
	{
		AccountFundsTimer.Tick -= new EventHandler(GetAccountFunds);
		AccountFundsTimer.Tick += new EventHandler(GetAccountFunds);
		AccountFundsTimer.Start();

		BetfairAPIImplementations.AccountFunds.AvailableBalanceChanged.EventHandlers -= OnAccountFundsChanged;
		BetfairAPIImplementations.AccountFunds.AvailableBalanceChanged.EventHandlers += OnAccountFundsChanged;
		// Fetches once straight away instead of waiting a full timer interval.
		GetAccountFunds(null, null);

		ApplicationOptionsManager.ApplicationOptions.ShowAccountBalance.OnChanged.EventHandlers -= DoLayout;
		ApplicationOptionsManager.ApplicationOptions.ShowAccountBalance.OnChanged.EventHandlers += DoLayout;

		KeepAliveTimer.Tick -= new EventHandler(KeepAlive);
		KeepAliveTimer.Tick += new EventHandler(KeepAlive);
		// The tick handler is re-attached on every call, but the timer only runs while the login
		// flag is true.
		if (frmMain.LoggedIn)
			KeepAliveTimer.Start();
		else
			KeepAliveTimer.Stop();
	}

	private void GetAccountFunds (object sender, EventArgs e)
	{
		// Skips the request when logged out, when refresh is suspended, or when the balance label
		// is hidden, so polling costs nothing while the balance is not shown.
		if (frmMain.LoggedIn && BetfairAPI.TaskBase.BetfairAPITask.RecursiveTask.SuspendRefresh == false && UKBalance.Visible)
		{
			//get the account funds
			BetfairAPIImplementations.AccountFunds.GetAccountFunds(BetfairAPI.BettingExchangeType.UK);
		}
	}

	private void OnAccountFundsChanged ()
	{
		UKBalance.Text = TranslationManager.CurrencyDisplay(BetfairAPIImplementations.AccountFunds.AvailableBalance(BetfairAPI.BettingExchangeType.UK));
	}

	public void SetNoMarket ()
	{
		// Clears the market before DoLayout so the layout falls into its no-market branch and
		// hides the country flag and code.
		Market = null; 
	
		SelectionName.Text = "";

		DoLayout();	
	}

	public void SetSelection (Selection selection)
	{
		// SetMarket runs DoLayout before the name is set, which is harmless because the layout
		// does not read SelectionName.
		SetMarket(selection.Market); 
	
		SelectionName.Text = selection.DisplayName;
	}

	public void SetMarket (Market market)
	{
		Market = market; 

		DoLayout();
	}


	protected override void OnBackColorChanged(EventArgs e)
	{
		foreach (Control control in this.Controls)
		{
			control.BackColor = this.BackColor;
		}
	}

	protected void DoLayout()
	{
		// The balance and its flag show only when the option is on and there is either no market
		// or a UK exchange market; a market on another exchange hides them.
		UKFlag.Visible = UKBalance.Visible = ApplicationOptionsManager.ApplicationOptions.ShowAccountBalance.Value && (Market == null || Market.MarketKey.Exchange == BetfairAPI.BettingExchangeType.UK);

		// The client id appears only when no market is set and the exchange flag selects the
		// Betfair product.
		ClientIdLabel.Visible =	ClientIdValue.Visible = Market == null && BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == BetfairAPI.TaskBase.BetfairAPITask.ProductExchange.Betfair;

		if (ClientIdValue.Visible)
		{
			ClientIdValue.Text = BetfairAPI.TaskBase.SportsGlobalTask<object>.VendorClientId;	
		}

		// Precedence is icon, then three-letter code, then nothing; for example, a market with no
		// icon key and code "GBR" shows the text label "GBR" and hides the flag picture.
		if(Market == null)
		{
			CountryCode.Visible = MarketFlag.Visible = false;
		}
		else if (Market.CountryIconKey != null)
		{
			MarketFlag.Image = Market.CountryIconKey.ToBitmap();
			MarketFlag.Visible = true;

			CountryCode.Visible = false;
		}
		else if (Market.CountryISO3 != "" && Market.CountryISO3 != null)
		{
			CountryCode.Text = Market.CountryISO3;

			MarketFlag.Visible = false;
			CountryCode.Visible = true;
		}
		else
		{
			CountryCode.Visible = MarketFlag.Visible = false;
		}

		// Red text marks training mode; any other value gives black.
		UKBalance.ForeColor = BetfairAPI.TaskBase.BetfairAPITask.TrainingMode.Value == true ? Color.Red : Color.Black;
	}

	protected void OnMarketBetsChanged (Market market)
	{
		//update the account funds for this market's exchange
		BetfairAPIImplementations.AccountFunds.GetAccountFunds(market.MarketKey.Exchange);
	}

	private void On_Click(object sender, EventArgs e)
	{
		// The help page opens only for this flag value; the funds refresh below runs on every
		// click, still subject to the checks in GetAccountFunds.
		if	(BetfairAPI.TaskBase.BetfairAPITask.BetdaqFlag.Value == 0)
		{
			//send them to the right page
			frmLogin.OpenHelpFile.TriggerEvent(new FenleVio.frmLogin.HelpLocater("Betfair Links", "My Account"));
		}

		GetAccountFunds(sender, e);
	}
	private void KeepAlive (object sender, EventArgs e)
	{
		// Failures are ignored so a failed keep-alive does not stop the timer or surface an error.
		try
		{
			new BetfairAPI.ApiNg_Proxy.KeepAliveTask().execute();
		}
		catch (Exception)
		{
		}
	}
	private void OnActualHeartbeatChanged(int actualTimeoutSeconds)
	{
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if(components != null)
			{
				components.Dispose();
			}
		}
		base.Dispose( disposing );
	}

	private System.Windows.Forms.Label UKBalance;
	private System.Windows.Forms.PictureBox UKFlag;
	private System.Windows.Forms.Label ClientIdLabel;
	private System.Windows.Forms.Label ClientIdValue;
	private System.Windows.Forms.Label SelectionName;
	private System.Windows.Forms.PictureBox MarketFlag;
	private System.Windows.Forms.Label CountryCode;
	private System.ComponentModel.IContainer components;

	#region Component Designer generated code
	/// <summary> 
	/// Required method for Designer support - do not modify 
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainInfoPanelBalanceControl));
		this.UKBalance = new System.Windows.Forms.Label();
		this.UKFlag = new System.Windows.Forms.PictureBox();
		this.ClientIdLabel = new System.Windows.Forms.Label();
		this.ClientIdValue = new System.Windows.Forms.Label();
		this.SelectionName = new System.Windows.Forms.Label();
		this.MarketFlag = new System.Windows.Forms.PictureBox();
		this.CountryCode = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.UKFlag)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.MarketFlag)).BeginInit();
		this.SuspendLayout();
		// 
		// UKBalance
		// 
		this.UKBalance.AutoSize = true;
		this.UKBalance.BackColor = System.Drawing.Color.Gainsboro;
		this.UKBalance.Cursor = System.Windows.Forms.Cursors.Hand;
		this.UKBalance.Dock = System.Windows.Forms.DockStyle.Left;
		this.UKBalance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.UKBalance.Location = new System.Drawing.Point(20, 0);
		this.UKBalance.Name = "UKBalance";
		this.UKBalance.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.UKBalance.Size = new System.Drawing.Size(31, 16);
		this.UKBalance.TabIndex = 0;
		this.UKBalance.Text = "0.00";
		this.UKBalance.Click += new System.EventHandler(this.On_Click);
		// 
		// UKFlag
		// 
		this.UKFlag.BackColor = System.Drawing.Color.Gainsboro;
		this.UKFlag.Cursor = System.Windows.Forms.Cursors.Hand;
		this.UKFlag.Dock = System.Windows.Forms.DockStyle.Left;
		this.UKFlag.Image = ((System.Drawing.Image)(resources.GetObject("UKFlag.Image")));
		this.UKFlag.Location = new System.Drawing.Point(0, 0);
		this.UKFlag.Name = "UKFlag";
		this.UKFlag.Size = new System.Drawing.Size(20, 16);
		this.UKFlag.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
		this.UKFlag.TabIndex = 1;
		this.UKFlag.TabStop = false;
		this.UKFlag.Click += new System.EventHandler(this.On_Click);
		// 
		// ClientIdLabel
		// 
		this.ClientIdLabel.AutoSize = true;
		this.ClientIdLabel.BackColor = System.Drawing.Color.Gainsboro;
		this.ClientIdLabel.Dock = System.Windows.Forms.DockStyle.Right;
		this.ClientIdLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ClientIdLabel.Location = new System.Drawing.Point(243, 0);
		this.ClientIdLabel.Margin = new System.Windows.Forms.Padding(0);
		this.ClientIdLabel.Name = "ClientIdLabel";
		this.ClientIdLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.ClientIdLabel.Size = new System.Drawing.Size(64, 16);
		this.ClientIdLabel.TabIndex = 2;
		this.ClientIdLabel.Text = "Client ID : ";
		// 
		// ClientIdValue
		// 
		this.ClientIdValue.AutoSize = true;
		this.ClientIdValue.BackColor = System.Drawing.Color.Gainsboro;
		this.ClientIdValue.Dock = System.Windows.Forms.DockStyle.Right;
		this.ClientIdValue.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ClientIdValue.Location = new System.Drawing.Point(307, 0);
		this.ClientIdValue.Margin = new System.Windows.Forms.Padding(0);
		this.ClientIdValue.Name = "ClientIdValue";
		this.ClientIdValue.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.ClientIdValue.Size = new System.Drawing.Size(14, 16);
		this.ClientIdValue.TabIndex = 3;
		this.ClientIdValue.Text = "0";
		// 
		// SelectionName
		// 
		this.SelectionName.AutoSize = true;
		this.SelectionName.BackColor = System.Drawing.Color.Gainsboro;
		this.SelectionName.Dock = System.Windows.Forms.DockStyle.Left;
		this.SelectionName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.SelectionName.Location = new System.Drawing.Point(51, 0);
		this.SelectionName.Name = "SelectionName";
		this.SelectionName.Padding = new System.Windows.Forms.Padding(5, 3, 0, 0);
		this.SelectionName.Size = new System.Drawing.Size(5, 16);
		this.SelectionName.TabIndex = 4;
		// 
		// MarketFlag
		// 
		this.MarketFlag.BackColor = System.Drawing.Color.Gainsboro;
		this.MarketFlag.Dock = System.Windows.Forms.DockStyle.Right;
		this.MarketFlag.Image = ((System.Drawing.Image)(resources.GetObject("MarketFlag.Image")));
		this.MarketFlag.Location = new System.Drawing.Point(223, 0);
		this.MarketFlag.Name = "MarketFlag";
		this.MarketFlag.Size = new System.Drawing.Size(20, 16);
		this.MarketFlag.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
		this.MarketFlag.TabIndex = 5;
		this.MarketFlag.TabStop = false;
		this.MarketFlag.Click += new System.EventHandler(this.On_Click);
		// 
		// CountryCode
		// 
		this.CountryCode.AutoSize = true;
		this.CountryCode.BackColor = System.Drawing.Color.Gainsboro;
		this.CountryCode.Dock = System.Windows.Forms.DockStyle.Right;
		this.CountryCode.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.CountryCode.Location = new System.Drawing.Point(193, 0);
		this.CountryCode.Margin = new System.Windows.Forms.Padding(0);
		this.CountryCode.Name = "CountryCode";
		this.CountryCode.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
		this.CountryCode.Size = new System.Drawing.Size(30, 16);
		this.CountryCode.TabIndex = 6;
		this.CountryCode.Text = "GBR";
		this.CountryCode.Click += new System.EventHandler(this.On_Click);
		// 
		// MainInfoPanelBalanceControl
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.Gainsboro;
		this.Controls.Add(this.CountryCode);
		this.Controls.Add(this.MarketFlag);
		this.Controls.Add(this.SelectionName);
		this.Controls.Add(this.ClientIdLabel);
		this.Controls.Add(this.UKBalance);
		this.Controls.Add(this.UKFlag);
		this.Controls.Add(this.ClientIdValue);
		this.Name = "MainInfoPanelBalanceControl";
		this.Size = new System.Drawing.Size(321, 16);
		this.Click += new System.EventHandler(this.On_Click);
		((System.ComponentModel.ISupportInitialize)(this.UKFlag)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.MarketFlag)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
}
}
