/*
 * Keeps one shared set of named colours for drawing, each with a brush and pen that are built on
 * first use and then follow later colour changes. The static constructor registers every name,
 * applies a built-in palette chosen from the active exchange, then lays the saved colour scheme
 * over it and hooks the restore-defaults option. SetStandardPalette always applies the Blue base
 * first and then one overlay that changes only some members, so each overlay relies on Blue having
 * filled in the rest. Colour changes are announced through PaletteChanged, and whole-scheme
 * changes also through ColourChanger.SchemeChanged. Drawing code reads colours, brushes and pens
 * by name through the static lookups at the end.
 */
using FenleVio.Controls;
using BetfairAPI.TaskBase;
using DevComponents.DotNetBar;
using System.Collections.Generic;
using System.Drawing;

namespace FenleVio.Options
{
	public class Palette
	{
		/// <summary>
		/// One named colour with its own GDI+ SolidBrush and Pen. The brush and pen are created on
		/// first request and then kept. The Color setter writes through to whichever of them
		/// already exist, so references handed out earlier keep drawing in the current colour.
		/// </summary>
		public class PaletteMember
		{
			/// <summary>
			/// Used as the registry key and as the Name written by GetCurrentScheme. Changing it
			/// after registration does not re-key the SortedList.
			/// </summary>
			public string name;
			/// <summary>
			/// Both stay null until first read through Brush or Pen. After that, the same instance
			/// is returned every time and recoloured in place.
			/// </summary>
			protected SolidBrush brush;
			protected Pen pen;
			/// <summary>
			/// Red is kept only by the parameterless constructor; the named constructor overwrites
			/// it with Black.
			/// </summary>
			protected Color color = Color.Red;

			/// <summary>
			/// Leaves name null and the colour Red. AddPaletteMember only uses the named
			/// constructor below.
			/// </summary>
			public PaletteMember() { }
			public PaletteMember(string name)
			{
				this.name = name;
				color = Color.Black;
			}
			/// <summary>
			/// Builds the brush from the colour current at first access. Later colour changes reach
			/// it through the Color setter, not by making a new brush.
			/// </summary>
			public SolidBrush Brush
			{
				get
				{
					if (brush == null)
					{
						brush = new SolidBrush(color);
					}
					return brush;
				}
			}
			/// <summary>
			/// Built lazily like Brush, with Pen(Color)'s default width of 1, and recoloured in
			/// place by the Color setter afterwards.
			/// </summary>
			public Pen Pen
			{
				get
				{
					if (pen == null)
					{
						pen = new Pen(color);
					}
					return pen;
				}
			}
			/// <summary>
			/// Reading the colour never creates the brush or pen.
			/// </summary>
			public Color Color
			{
				get { return color; }
				// Stores the value and recolours any brush or pen already created; ones not yet
				// created pick up the new colour when first requested. No event is raised here:
				// Palette.SetColour and the scheme methods do that.
				set
				{
					color = value;
					if (brush != null)
					{
						brush.Color = color;
					}
					if (pen != null)
					{
						pen.Color = color;
					}
				}
			}
		}

		/// <summary>
		/// Raised by SetColourScheme and SetStandardPalette every time they run, and by SetColour
		/// only when its Refresh argument is true. Listeners are expected to re-read colours
		/// through the lookups.
		/// </summary>
		public static readonly VoidEvent PaletteChanged = new VoidEvent();

		/// <summary>
		/// The static constructor attaches RestoreDefault to this option's OnChanged event, which
		/// makes it reapply the stored standard palette.
		/// </summary>
		public static readonly BOOL RestoreDefaults = new BOOL();

		/// <summary>
		/// Name-to-member registry, filled only by the static constructor. A SortedList enumerates
		/// in key order, not registration order, which fixes the order of GetCurrentScheme's output
		/// and GetMembers' result. Its indexer throws KeyNotFoundException for an unregistered
		/// name, so every literal used below must match a registered name exactly, including the
		/// doubled ampersand and the braces.
		/// </summary>
		static readonly SortedList<string, PaletteMember> PaletteMembers = new SortedList<string, PaletteMember>();

		/// <summary>
		/// Runs once, before Palette is first used. Order matters here: names must be registered
		/// before any palette method indexes them, and the exchange default must come before the
		/// saved scheme so that saved colours win.
		/// </summary>
		static Palette()
		{
			// Each name starts as a Black member. Registering a name twice would make
			// SortedList.Add throw; an exception in a static constructor leaves the type unusable,
			// with TypeInitializationException on every later access.
			AddPaletteMember("LTP Flash Up");
			AddPaletteMember("LTP Flash Up Text");
			AddPaletteMember("LTP Flash Down");
			AddPaletteMember("LTP Flash Down Text");
			AddPaletteMember("LTP Flash Same");
			AddPaletteMember("LTP Flash Same Text");
			AddPaletteMember("LTP Last");
			AddPaletteMember("LTP Last Text");

			AddPaletteMember("Ladder Price Column");
			AddPaletteMember("Ladder Price Column {Crossover}");
			AddPaletteMember("Ladder Price Column {Crossover In Play}");
			AddPaletteMember("Ladder Price Column {In Play}");
			AddPaletteMember("Ladder Price Column Text");
			AddPaletteMember("Ladder Price Column {In Play} Text");
			AddPaletteMember("Ladder Chart Background");
			AddPaletteMember("Ladder P && L Background");
			AddPaletteMember("Ladder Traded Background");
			AddPaletteMember("Ladder Parallel K");
			AddPaletteMember("Ladder Parallel One");
			AddPaletteMember("Ladder Parallel Two");

			AddPaletteMember("Market Status - Suspended");
			AddPaletteMember("Market Status - Suspended Text");
			AddPaletteMember("Market Status - In Play");
			AddPaletteMember("Market Status - In Play Text");
			AddPaletteMember("Market Status - Closed");
			AddPaletteMember("Market Status - Closed Text");
			AddPaletteMember("Market Status - Delayed API Data");

			AddPaletteMember("Control Back Color");
			AddPaletteMember("Main Info Bar Background");
			AddPaletteMember("Grid Label Background");

			AddPaletteMember("Back Header");
			AddPaletteMember("Back Header Text");
			AddPaletteMember("Lay Header");
			AddPaletteMember("Lay Header Text");
			AddPaletteMember("Table Header Background");
			AddPaletteMember("Table Header Text");

			AddPaletteMember("Back Detail");
			AddPaletteMember("Lay Detail");
			AddPaletteMember("Bet Detail Text");

			AddPaletteMember("Bet Info Text");
			AddPaletteMember("Bet Info Separator");
			AddPaletteMember("Selection Separator");
			AddPaletteMember("Edit Bet Auto Changed Background");

			AddPaletteMember("Back Button");
			AddPaletteMember("Back Shadow");
			AddPaletteMember("Back Button Text");
			AddPaletteMember("Lay Button");
			AddPaletteMember("Lay Shadow");
			AddPaletteMember("Lay Button Text");

			AddPaletteMember("Edit Bet Background");
			AddPaletteMember("Edit Bet Border");
			AddPaletteMember("Edit Bet Changed Text");
			AddPaletteMember("Edit Bet Changed Background");
			AddPaletteMember("Edit Bet Disabled Background");
			AddPaletteMember("Edit Bet Disabled Text");

			AddPaletteMember("Non Runner Header");
			AddPaletteMember("Non Runner Header Text");
			AddPaletteMember("Non Runner Detail");
			AddPaletteMember("Non Runner Detail Text");

			AddPaletteMember("Profit And Loss Header Color");
			AddPaletteMember("Profit And Loss Back Color");
			AddPaletteMember("Positive Value Color");
			AddPaletteMember("Negative Value Color");

			AddPaletteMember("Coupon Button Outline");
			AddPaletteMember("Coupon Line Shade 1");
			AddPaletteMember("Coupon Line Shade 2");
			AddPaletteMember("Line Separator");

			AddPaletteMember("Header Light Shade");
			AddPaletteMember("Header Dark Shade");
			AddPaletteMember("Header Text");
			AddPaletteMember("Header{Sub} Dark Shade");
			AddPaletteMember("Header{Sub} Text");

			AddPaletteMember("Stake Button - Stake 1");
			AddPaletteMember("Stake Button - Stake 2");
			AddPaletteMember("Stake Button - Liability 1");
			AddPaletteMember("Stake Button - Liability 2");
			AddPaletteMember("Stake Button - Tick_Profit 1");
			AddPaletteMember("Stake Button - Tick_Profit 2");
			AddPaletteMember("Stake Button - Book 1");
			AddPaletteMember("Stake Button - Book 2");
			AddPaletteMember("Stake Button - Payout 1");
			AddPaletteMember("Stake Button - Payout 2");
			AddPaletteMember("Stake Button - Exposure 1");
			AddPaletteMember("Stake Button - Exposure 2");

			AddPaletteMember("MultiBet - Selected Back Color");
			AddPaletteMember("InRunning Icon Color");
			AddPaletteMember("Head To Head - Back Color");

			AddPaletteMember("Toolbar Top");
			AddPaletteMember("Toolbar Bottom");

			// Picks the built-in palette from the active exchange. SetStandardPalette also writes
			// the choice into the CurrentPalette option, so that stored value is replaced by this
			// exchange default whenever the type initialises. A value matching none of the three
			// cases applies no palette, and every member stays Black until the saved scheme below.
			switch (BetfairAPITask.BetdaqFlag.Value)
			{
				case BetfairAPITask.ProductExchange.Betdaq:
					SetStandardPalette(StandardPallettesEnum.Purple);
					break;
				case BetfairAPITask.ProductExchange.Betfair:
					SetStandardPalette(StandardPallettesEnum.Betfair_2013);
					break;
				case BetfairAPITask.ProductExchange.Matchbook:
					SetStandardPalette(StandardPallettesEnum.Matchbook_2014);
					break;
			}

			// Lays the user's saved colours over the exchange palette. Only names present both in
			// the loaded list and in the registry change, so members missing from the saved scheme
			// keep the exchange palette's colours. Both change events fire here as well.
			SetColourScheme(ColourSchemeManager.LoadCoreOptions(new ColourSchemeManager()));

			// From here on, each OnChanged raised by RestoreDefaults reapplies the stored standard
			// palette through RestoreDefault.
			RestoreDefaults.OnChanged.EventHandlers += RestoreDefault;
		}

		/// <summary>
		/// Registers a member under its own name. SortedList.Add throws ArgumentException on a
		/// duplicate name rather than replacing the existing member.
		/// </summary>
		static void AddPaletteMember(string name)
		{
			PaletteMembers.Add(name, new PaletteMember(name));
		}

		/// <summary>
		/// Copies every member into a new ColourSchemeManager as a name plus red, green and blue.
		/// Alpha is not stored, so a round trip through SetColourScheme gives fully opaque colours:
		/// a member holding Color.FromArgb(128, 10, 20, 30) would come back as (255, 10, 20, 30).
		/// </summary>
		public static ColourSchemeManager GetCurrentScheme()
		{
			ColourSchemeManager ColourSchemeManager = new ColourSchemeManager();

			// Values come out in the SortedList's key order, so the saved list is sorted by name,
			// not in registration order.
			foreach (PaletteMember paletteMember in PaletteMembers.Values)
			{
				ColourSchemeManager.ColourList.Add(new PaletteXMLType(paletteMember.name, paletteMember.Color.R, paletteMember.Color.G, paletteMember.Color.B));
			}
			return ColourSchemeManager;
		}

		/// <summary>
		/// Applies a saved or edited scheme on top of the current colours. Registered members
		/// missing from the list keep their colours, so a partial scheme changes only what it
		/// names. If a name appears twice, the later entry is applied last and stays. Both events
		/// fire even when nothing matched, including for an empty list.
		/// </summary>
		public static void SetColourScheme(ColourSchemeManager ColourSchemeManager)
		{
			foreach (PaletteXMLType newColour in ColourSchemeManager.ColourList)
			{
				// Checking the key first makes unknown names a silent skip; indexing them directly
				// would throw KeyNotFoundException.
				if (PaletteMembers.ContainsKey(newColour.Name))
				{
					// Built as opaque RGB. For example, an entry named "Header Text" with 255,
					// 255, 255 sets that member to opaque white, and its cached brush and pen are
					// updated through the Color setter.
					PaletteMembers[newColour.Name].Color = Color.FromArgb(newColour.Red, newColour.Green, newColour.Blue);
				}
			}
			// PaletteChanged goes first, then ColourChanger.SchemeChanged; SetStandardPalette uses
			// the same order.
			PaletteChanged.TriggerEvent();
			ColourChanger.SchemeChanged.TriggerEvent();
		}

		/// <summary>
		/// Reads the stored choice. It reflects the last SetStandardPalette call or any other
		/// writer of that option, and ignores per-member edits made since then.
		/// </summary>
		public static StandardPallettesEnum CurrentPalette
		{
			get { return ApplicationOptionsManager.ApplicationOptions.CurrentPalette.Value; }
		}

		/// <summary>
		/// Resets every colour to a built-in palette. The choice is stored first. SetBlue then sets
		/// all members as a base, and the matching overlay replaces a subset. Overlays copy values
		/// from other members at the moment they run, so they must follow SetBlue. Blue itself, and
		/// any enum value with no branch, gets the plain SetBlue result. Any earlier per-member
		/// edits and saved-scheme colours are overwritten.
		/// </summary>
		public static void SetStandardPalette(StandardPallettesEnum palette)
		{
			ApplicationOptionsManager.ApplicationOptions.CurrentPalette.Value = palette;
			// The cached background bitmaps held by BetAmendmentControl are cleared before any
			// colour changes.
			BetAmendmentControl.ClearBackgroundBitmaps();
			// SetBlue also sets the ladder tab colour to Blue; each overlay below sets it again to
			// its own value.
			SetBlue();
			// Each overlay runs only when palette equals its constant, and always after the Blue
			// base.
			if (palette == StandardPallettesEnum.Grey) SetGrey();
			if (palette == StandardPallettesEnum.Yellow) SetYellow();
			if (palette == StandardPallettesEnum.Red) SetRed();
			if (palette == StandardPallettesEnum.Purple) SetPurple();
			if (palette == StandardPallettesEnum.Green) SetGreen();
			if (palette == StandardPallettesEnum.Orange) SetOrange();
			if (palette == StandardPallettesEnum.BetRaider) SetBetTrader();
			if (palette == StandardPallettesEnum.Bet_Devil) SetBetAngel();
			if (palette == StandardPallettesEnum.Betfair_2013) SetBetfair2013();
			if (palette == StandardPallettesEnum.Matchbook_2014) SetMatchbook();

			// These three are set after the overlay for every palette. MultiBet copies the chosen
			// palette's Header Light Shade by value, so for Betfair_2013 it becomes (51, 89, 96);
			// a later change to Header Light Shade does not carry over to it.
			PaletteMembers["MultiBet - Selected Back Color"].Color = PaletteMembers["Header Light Shade"].Color;
			// The In Running icon and Head To Head colours are the same for every palette.
			PaletteMembers["InRunning Icon Color"].Color = Color.Yellow;
			PaletteMembers["Head To Head - Back Color"].Color = Color.FromArgb(39, 58, 71);

			PaletteChanged.TriggerEvent();
			ColourChanger.SchemeChanged.TriggerEvent();
		}

		/// <summary>
		/// Base palette: it assigns every registered member except the three that
		/// SetStandardPalette sets afterwards, so each overlay only has to list what differs.
		/// Values copied from other members (Grid Label Background and Toolbar Top and Bottom) are
		/// read after their sources are set here, which is why those lines come after the source
		/// assignments.
		/// </summary>
		static void SetBlue()
		{
			PaletteMembers["LTP Flash Up"].Color = Color.FromArgb(144, 238, 144);     //Light Green
			PaletteMembers["LTP Flash Up Text"].Color = Color.Black;                  //Black
			PaletteMembers["LTP Flash Down"].Color = Color.Tomato;                    //Light Red
			PaletteMembers["LTP Flash Down Text"].Color = Color.Black;                //Black
			PaletteMembers["LTP Flash Same"].Color = Color.Yellow;                    //Yellow
			PaletteMembers["LTP Flash Same Text"].Color = Color.Black;                //Black
			PaletteMembers["LTP Last"].Color = Color.FromArgb(240, 240, 240);         //White
			PaletteMembers["LTP Last Text"].Color = Color.Black;                      //Black

			PaletteMembers["Ladder Price Column"].Color = Color.LightGray;           //Grey
			PaletteMembers["Ladder Price Column {Crossover}"].Color = Color.LightGray;           //Grey
			PaletteMembers["Ladder Price Column {Crossover In Play}"].Color = Color.FromArgb(200, 220, 200);    //Pale Green
			PaletteMembers["Ladder Price Column {In Play}"].Color = Color.FromArgb(200, 220, 200);    //Pale Green
			PaletteMembers["Ladder Price Column Text"].Color = Color.Black;          //Black
			PaletteMembers["Ladder Price Column {In Play} Text"].Color = Color.Black;          //Black
			PaletteMembers["Ladder Chart Background"].Color = Color.White;          //White
			PaletteMembers["Ladder P && L Background"].Color = Color.White;          //White
			PaletteMembers["Ladder Traded Background"].Color = Color.White;          //White
			PaletteMembers["Ladder Parallel K"].Color = Color.White;                  //White
			PaletteMembers["Ladder Parallel One"].Color = Color.White;                //White
			PaletteMembers["Ladder Parallel Two"].Color = Color.White;                //White

			PaletteMembers["Market Status - Suspended"].Color = Color.Tomato;       //Light Red
			PaletteMembers["Market Status - Suspended Text"].Color = Color.Black;     //Black
			PaletteMembers["Market Status - In Play"].Color = Color.LightGreen;      //Light Green
			PaletteMembers["Market Status - In Play Text"].Color = Color.Black;       //Black
			PaletteMembers["Market Status - Closed"].Color = Color.Red;              //Red
			PaletteMembers["Market Status - Closed Text"].Color = Color.White;        //White
			PaletteMembers["Market Status - Delayed API Data"].Color = Color.Yellow;  //Yellow

			PaletteMembers["Main Info Bar Background"].Color = Color.White;          //White
			PaletteMembers["Control Back Color"].Color = Color.FromArgb(223, 228, 231);           //Very Pale Blue With A Hint Of Grey
			PaletteMembers["Back Header"].Color = Color.FromArgb(184, 193, 218);                  //Light Blue
			PaletteMembers["Back Header Text"].Color = Color.Black;	                              //Black
			PaletteMembers["Lay Header"].Color = Color.FromArgb(221, 173, 202);	                  //Light Pink
			PaletteMembers["Lay Header Text"].Color = Color.Black;	                          //Black
			PaletteMembers["Table Header Background"].Color = Color.FromArgb(163, 163, 163);
			PaletteMembers["Table Header Text"].Color = Color.White;			                  //White

			PaletteMembers["Back Detail"].Color = Color.FromArgb(214, 220, 235);	                  //Pale Blue
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(234, 209, 227);	                  //Pale Pink
			PaletteMembers["Bet Detail Text"].Color = Color.Black;                                    //Black

			PaletteMembers["Bet Info Text"].Color = Color.FromArgb(102, 102, 102);	                  //Dark Grey
			PaletteMembers["Bet Info Separator"].Color = Color.White;	                              //White
			PaletteMembers["Selection Separator"].Color = Color.Black;		                  //Black
			PaletteMembers["Edit Bet Auto Changed Background"].Color = Color.Wheat;	            //Wheat

			PaletteMembers["Back Button"].Color = Color.FromArgb(200, 208, 229);                     //Light Blue
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(113, 139, 192);                  //Deeper Blue
			PaletteMembers["Back Button Text"].Color = Color.Black;	                              //Black
			PaletteMembers["Lay Button"].Color = Color.FromArgb(228, 184, 215);	                  //Light Pink
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(177, 78, 158);		          //Deeper Pink
			PaletteMembers["Lay Button Text"].Color = Color.Black;		                          //Black

			// Copies the Color value, not a link. Control Back Color is (223, 228, 231) at this
			// point. Overlays that change Control Back Color without repeating this copy leave
			// Grid Label Background at that Blue value; only SetGreen and SetBetAngel copy it
			// again.
			PaletteMembers["Grid Label Background"].Color = PaletteMembers["Control Back Color"].Color;			             //Same as Panel BackColor

			PaletteMembers["Edit Bet Background"].Color = Color.White;	                          //White
			PaletteMembers["Edit Bet Border"].Color = Color.FromArgb(150, 150, 150);	          //Dark Grey
			PaletteMembers["Edit Bet Changed Text"].Color = Color.Red;	                          //Red
			PaletteMembers["Edit Bet Changed Background"].Color = Color.White;                       //White
			PaletteMembers["Edit Bet Disabled Background"].Color = Color.FromArgb(205, 205, 205);     //Light Grey
			PaletteMembers["Edit Bet Disabled Text"].Color = Color.FromArgb(128, 128, 128);	          //Grey

			PaletteMembers["Non Runner Header"].Color = Color.FromArgb(244, 227, 177);	          //Light Orange
			PaletteMembers["Non Runner Header Text"].Color = Color.Black;	                          //Black
			PaletteMembers["Non Runner Detail"].Color = Color.FromArgb(254, 247, 218);	          //Very Light Orange
			PaletteMembers["Non Runner Detail Text"].Color = Color.Black;	                          //Black

			PaletteMembers["Profit And Loss Header Color"].Color = Color.FromArgb(222, 227, 239);	  //Pale Blue
			PaletteMembers["Profit And Loss Back Color"].Color = Color.White;	                  //White
			PaletteMembers["Positive Value Color"].Color = Color.Green;                               //Green
			PaletteMembers["Negative Value Color"].Color = Color.Red;                                 //Red

			PaletteMembers["Coupon Button Outline"].Color = Color.FromArgb(102, 102, 102);	          //Darker Grey
			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 245, 255);	          //Pale Blue
			PaletteMembers["Coupon Line Shade 2"].Color = Color.White;	                          //White
			PaletteMembers["Line Separator"].Color = Color.FromArgb(204, 204, 204);	                  //Grey

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(125, 175, 210);	          //Blue
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(156, 203, 239);	              //Pale Blue
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(0, 97, 181);	                  //Dark Blue
			PaletteMembers["Header Text"].Color = Color.White;	                                      //White
			PaletteMembers["Header{Sub} Text"].Color = Color.Black;                                   //Black

			PaletteMembers["Stake Button - Stake 1"].Color = Color.FromArgb(200, 200, 255);           //Pale Blue
			PaletteMembers["Stake Button - Stake 2"].Color = Color.Blue;		                  //Blue
			PaletteMembers["Stake Button - Liability 1"].Color = Color.FromArgb(255, 200, 255);	      //Pale Pink
			PaletteMembers["Stake Button - Liability 2"].Color = Color.Purple;	                  //Purple
			PaletteMembers["Stake Button - Tick_Profit 1"].Color = Color.FromArgb(255, 200, 200);     //Pale Red
			PaletteMembers["Stake Button - Tick_Profit 2"].Color = Color.Red;		          //Red
			PaletteMembers["Stake Button - Book 1"].Color = Color.FromArgb(200, 255, 200);	          //Pale Green
			PaletteMembers["Stake Button - Book 2"].Color = Color.Green;		                  //Green
			PaletteMembers["Stake Button - Payout 1"].Color = Color.DarkGray;		          //Light Grey
			PaletteMembers["Stake Button - Payout 2"].Color = Color.Black;		                  //Black

			// The ladder tab colour lives in LadderOptions, not in PaletteMembers.
			// GetCurrentScheme therefore does not save it, and SetColourScheme does not restore
			// it.
			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Blue;

			PaletteMembers["Stake Button - Exposure 1"].Color = Color.LightCyan;                          //LightCyan
			PaletteMembers["Stake Button - Exposure 2"].Color = Color.Orange;                    //Orange

			// The toolbar colours are copied last so they get the Blue values just set: Top (223,
			// 228, 231) and Bottom (156, 203, 239). Most overlays repeat these two lines after
			// their own changes; SetMatchbook sets fixed values instead.
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay on Blue that changes only the lay colours, the header shades and text, the panel
		/// background and the first coupon shade. Back colours, the ladder, status and stake
		/// buttons stay as Blue set them. Grid Label Background keeps Blue's (223, 228, 231)
		/// because it is not copied again here.
		/// </summary>
		static void SetYellow()
		{
			PaletteMembers["Lay Header"].Color = Color.FromArgb(210, 210, 50);		     //Light Yellow
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(255, 255, 200);		     //Very Light Yellow
			PaletteMembers["Lay Button"].Color = Color.FromArgb(240, 240, 150);		     //Light Yellow
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(173, 173, 1);		     //Dark Yellow

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(200, 200, 50);       //Light Yellow
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(255, 255, 0);	     //Yellow
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(150, 150, 0);	     //Dark Yellow
			PaletteMembers["Header Text"].Color = Color.Black;				     //Black

			PaletteMembers["Control Back Color"].Color = Color.FromArgb(230, 230, 220);	     //Pale Yellow with Grey

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 245, 230);	//Light Yellow

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Yellow;

			// Copied again because this overlay changed both sources: Toolbar Top becomes (230,
			// 230, 220) and Toolbar Bottom (255, 255, 0).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay on Blue, with the same set of members as SetYellow but grey values and the
		/// Silver tab colour. The back colours keep Blue's values.
		/// </summary>
		static void SetGrey()
		{
			PaletteMembers["Lay Header"].Color = Color.FromArgb(223, 223, 193);		     //Light Grey
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(241, 241, 226);		     //Very Light Grey
			PaletteMembers["Lay Button"].Color = Color.FromArgb(236, 236, 213);		     //Light Grey
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(185, 185, 157);		     //Grey

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(180, 180, 180);       //Light Grey
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(200, 200, 200);	     //Very Light Grey
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(125, 125, 125);	     //Grey
			PaletteMembers["Control Back Color"].Color = Color.FromArgb(220, 220, 220);	     //Very Light Grey

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 245, 245);	//Light Grey

			PaletteMembers["Header Text"].Color = Color.Black;				     //Black

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Silver;

			// Toolbar Top becomes (220, 220, 220) and Toolbar Bottom (200, 200, 200).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that also replaces the back header, detail and button colours. It is one of the
		/// two overlays that copy Grid Label Background again after changing Control Back Color,
		/// which gives (200, 210, 200). The two shadow values it writes are the same ones SetBlue
		/// uses.
		/// </summary>
		static void SetGreen()
		{
			PaletteMembers["Back Header"].Color = Color.FromArgb(157, 201, 220);
			PaletteMembers["Back Detail"].Color = Color.FromArgb(197, 238, 237);

			PaletteMembers["Lay Header"].Color = Color.FromArgb(235, 158, 181);
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(255, 202, 213);

			PaletteMembers["Back Button"].Color = Color.FromArgb(173, 216, 230);
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(113, 139, 192);
			PaletteMembers["Lay Button"].Color = Color.FromArgb(255, 182, 193);
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(177, 78, 158);
			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(100, 220, 100);
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(190, 230, 190);
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(0, 140, 0);
			PaletteMembers["Header Text"].Color = Color.Black;
			PaletteMembers["Control Back Color"].Color = Color.FromArgb(200, 210, 200);

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(230, 245, 230);
			PaletteMembers["Grid Label Background"].Color = PaletteMembers["Control Back Color"].Color;

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Green;

			// Toolbar Top becomes (200, 210, 200) and Toolbar Bottom (190, 230, 190).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that gives the back side new values and writes the lay header, detail, button
		/// and shadow with the same values SetBlue uses. It also changes the coupon outline, the
		/// line separator and the header shades. Header Text is not set, so it stays Blue's white.
		/// </summary>
		static void SetRed()
		{
			PaletteMembers["Back Header"].Color = Color.FromArgb(184, 183, 116);
			PaletteMembers["Back Detail"].Color = Color.FromArgb(232, 231, 210);
			PaletteMembers["Lay Header"].Color = Color.FromArgb(221, 173, 202);		      //Light Pink
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(234, 209, 227);		      //Very Light Pink

			PaletteMembers["Control Back Color"].Color = Color.FromArgb(230, 220, 220);          //Pale Red With Grey
			PaletteMembers["Coupon Button Outline"].Color = Color.FromArgb(213, 213, 213);        //Light Grey
			PaletteMembers["Back Button"].Color = Color.FromArgb(208, 208, 156);
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(144, 143, 80);
			PaletteMembers["Lay Button"].Color = Color.FromArgb(228, 184, 215);		      //Light Pink
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(177, 78, 158);		      //Deeper Pink
			PaletteMembers["Line Separator"].Color = Color.FromArgb(213, 213, 213);               //Light Grey

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(247, 100, 100);
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(255, 150, 150);           //Red
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(247, 16, 16);              //Dark Red

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 235, 235);

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Red;

			// Toolbar Top becomes (230, 220, 220) and Toolbar Bottom (255, 150, 150).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that also turns both back and lay header texts white and sets both coupon shades
		/// to white. Coupon Line Shade 1 is then assigned a second time, and the later (245, 235,
		/// 245) is the value that remains.
		/// </summary>
		static void SetPurple()
		{
			PaletteMembers["Back Header"].Color = Color.FromArgb(227, 162, 42);
			PaletteMembers["Back Detail"].Color = Color.FromArgb(253, 229, 185);
			PaletteMembers["Lay Header"].Color = Color.FromArgb(128, 165, 87);		      //Green
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(233, 242, 225);		      //Very Green

			PaletteMembers["Back Header Text"].Color = Color.White;
			PaletteMembers["Lay Header Text"].Color = Color.White;

			PaletteMembers["Control Back Color"].Color = Color.FromArgb(210, 200, 210);          //Pale Magenta With Grey
			PaletteMembers["Coupon Button Outline"].Color = Color.FromArgb(213, 213, 213);        //Light Grey 
			PaletteMembers["Back Button"].Color = Color.FromArgb(253, 229, 185);
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(249, 163, 0);
			PaletteMembers["Lay Button"].Color = Color.FromArgb(233, 242, 225);
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(132, 169, 91);
			PaletteMembers["Coupon Line Shade 1"].Color = Color.White;
			PaletteMembers["Coupon Line Shade 2"].Color = Color.White;
			PaletteMembers["Line Separator"].Color = Color.FromArgb(213, 213, 213);               //Light Grey

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(220, 125, 220);
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(240, 230, 242);           //Magenta
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(101, 0, 119);              //Dark Purple

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 235, 245);

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Purple;

			// Toolbar Top becomes (210, 200, 210) and Toolbar Bottom (240, 230, 242).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that, besides the back, lay and header colours, also changes the edit-bet border
		/// and the table header. Header Text and Coupon Line Shade 1 are each assigned twice; the
		/// later values, (50, 50, 50) and (245, 235, 225), are the ones that remain.
		/// </summary>
		static void SetOrange()
		{
			PaletteMembers["Back Header"].Color = Color.FromArgb(174, 213, 255);		      //Royal Blue
			PaletteMembers["Back Detail"].Color = Color.FromArgb(206, 230, 255);		      //Very Blue
			PaletteMembers["Lay Header"].Color = Color.FromArgb(220, 173, 0);		      //Dark Yellow
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(255, 243, 165);		      //Very Yellow
			PaletteMembers["Edit Bet Border"].Color = Color.FromArgb(165, 172, 178);
			PaletteMembers["Table Header Background"].Color = Color.FromArgb(200, 200, 200);
			PaletteMembers["Table Header Text"].Color = Color.Black;

			PaletteMembers["Control Back Color"].Color = Color.FromArgb(220, 210, 200);            //Orange With Grey
			PaletteMembers["Coupon Button Outline"].Color = Color.FromArgb(213, 213, 213);         //Light Grey
			PaletteMembers["Back Button"].Color = Color.FromArgb(190, 220, 255);		       //Light Blue
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(102, 153, 204);		       //Deeper Blue
			PaletteMembers["Lay Button"].Color = Color.FromArgb(246, 220, 150);		       //Light Yellow
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(195, 133, 0);		       //Deeper Yellow
			PaletteMembers["Coupon Line Shade 1"].Color = Color.White;
			PaletteMembers["Coupon Line Shade 2"].Color = Color.White;
			PaletteMembers["Line Separator"].Color = Color.FromArgb(204, 204, 204);

			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(250, 156, 8);         //Shade of Orange
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(255, 230, 133);           //Pale Orange
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(250, 156, 8);              //Orange
			PaletteMembers["Header Text"].Color = Color.Black;
			PaletteMembers["Header Text"].Color = Color.FromArgb(50, 50, 50);

			PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 235, 225);

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Orange;

			// Toolbar Top becomes (220, 210, 200) and Toolbar Bottom (255, 230, 133).
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that leaves Control Back Color at Blue's value. Toolbar Top therefore copies
		/// (223, 228, 231), while Toolbar Bottom takes the new Header Light Shade (242, 242, 242).
		/// The shadows are not changed and stay as Blue set them.
		/// </summary>
		static void SetBetTrader()
		{
			PaletteMembers["Back Button"].Color = Color.FromArgb(192, 192, 255);                  //Pale Blue
			PaletteMembers["Back Header"].Color = Color.FromArgb(113, 113, 253);                  //Blue
			PaletteMembers["Back Detail"].Color = Color.FromArgb(192, 192, 255);                  //Pale Blue
			PaletteMembers["Lay Button"].Color = Color.FromArgb(255, 192, 255);                   //Pale Pink
			PaletteMembers["Lay Header"].Color = Color.FromArgb(255, 111, 255);                   //Pink
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(255, 192, 255);                   //Pale Pink
			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(200, 200, 200);
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(242, 242, 242);           //White
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(150, 150, 150);            //Grey
			PaletteMembers["Header Text"].Color = Color.Black;

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Silver;

			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// Overlay that recolours the ladder, LTP flashes, market status and profit-and-loss
		/// members, but not the header shades. Toolbar Bottom and the MultiBet colour set
		/// afterwards therefore still come from Blue's Header Light Shade (156, 203, 239). Button,
		/// detail and header share one value per side: (213, 227, 240) for back and (236, 198, 224)
		/// for lay.
		/// </summary>
		static void SetBetAngel()
		{
			PaletteMembers["Back Button"].Color = Color.FromArgb(213, 227, 240);
			PaletteMembers["Back Detail"].Color = Color.FromArgb(213, 227, 240);
			PaletteMembers["Back Header"].Color = Color.FromArgb(213, 227, 240);
			PaletteMembers["Control Back Color"].Color = Color.FromArgb(240, 246, 254);
			PaletteMembers["Grid Label Background"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Ladder Price Column"].Color = Color.FromArgb(0, 0, 202);
			PaletteMembers["Ladder Price Column {Crossover}"].Color = Color.FromArgb(0, 0, 202);
			PaletteMembers["Ladder Price Column Text"].Color = Color.White;
			PaletteMembers["Lay Button"].Color = Color.FromArgb(236, 198, 224);
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(236, 198, 224);
			PaletteMembers["Lay Header"].Color = Color.FromArgb(236, 198, 224);
			PaletteMembers["LTP Flash Down"].Color = Color.FromArgb(239, 1, 19);
			PaletteMembers["LTP Flash Same"].Color = Color.FromArgb(252, 243, 82);
			PaletteMembers["LTP Flash Up"].Color = Color.FromArgb(64, 217, 119);
			PaletteMembers["LTP Last"].Color = Color.FromArgb(75, 75, 222);
			PaletteMembers["LTP Last Text"].Color = Color.FromArgb(255, 255, 255);
			PaletteMembers["Main Info Bar Background"].Color = Color.FromArgb(240, 246, 254);
			PaletteMembers["Market Status - In Play"].Color = Color.FromArgb(144, 238, 144);
			PaletteMembers["Market Status - Suspended"].Color = Color.FromArgb(255, 99, 71);
			PaletteMembers["Positive Value Color"].Color = Color.FromArgb(205, 205, 205);
			PaletteMembers["Profit And Loss Header Color"].Color = Color.FromArgb(222, 227, 239);
			PaletteMembers["Profit And Loss Back Color"].Color = Color.FromArgb(205, 205, 205);

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.BlueMist;

			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

		/// <summary>
		/// The overlay applied at start-up for the Betfair exchange. It changes the headers, back
		/// and lay colours, table header, bet text and stake buttons. Exposure is not set, so it
		/// keeps Blue's LightCyan and Orange. In every stake pair except Stake, both shades get the
		/// same value. Main Info Bar Background is assigned twice and ends as (84, 108, 123).
		/// </summary>
		static void SetBetfair2013()
		{
			PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(92, 116, 131);
			PaletteMembers["Header Light Shade"].Color = Color.FromArgb(51, 89, 96);           //Dark Slate Blue
			PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(40, 59, 72);              //Grey
			PaletteMembers["Header Text"].Color = Color.White;
			PaletteMembers["Header{Sub} Text"].Color = Color.White;

			PaletteMembers["Control Back Color"].Color = Color.FromArgb(239, 239, 239);           //Pale Grey
			PaletteMembers["Back Button"].Color = Color.FromArgb(114, 187, 239);		       //Light Mid Blue
			PaletteMembers["Back Shadow"].Color = Color.FromArgb(114, 187, 239);
			PaletteMembers["Main Info Bar Background"].Color = Color.White;	
			PaletteMembers["Lay Button"].Color = Color.FromArgb(250, 169, 186);		       //Light Pink
			PaletteMembers["Lay Shadow"].Color = Color.FromArgb(250, 169, 186);		       //Deeper Pink
			PaletteMembers["Coupon Button Outline"].Color = Color.White;	
			PaletteMembers["Coupon Line Shade 1"].Color = Color.White;
			PaletteMembers["Back Detail"].Color = Color.FromArgb(190, 221, 244);                  //Pale Blue
			PaletteMembers["Lay Detail"].Color = Color.FromArgb(243, 220, 226);                   //Pale Pink
			PaletteMembers["Back Header"].Color = Color.FromArgb(39, 151, 230);                  //Royal Blue
			PaletteMembers["Back Header Text"].Color = Color.FromArgb(39, 58, 71);
			PaletteMembers["Lay Header"].Color = Color.FromArgb(249, 148, 169);
			PaletteMembers["Lay Header Text"].Color = Color.FromArgb(39, 58, 71);
			PaletteMembers["Table Header Background"].Color = Color.FromArgb(224, 230, 230);
			PaletteMembers["Table Header Text"].Color = Color.FromArgb(39, 58, 71);
			PaletteMembers["Bet Detail Text"].Color = Color.FromArgb(39, 58, 71);

			PaletteMembers["Bet Info Text"].Color = Color.FromArgb(126, 151, 167);
			PaletteMembers["Main Info Bar Background"].Color = Color.FromArgb(84, 108, 123);

            PaletteMembers["Stake Button - Stake 1"].Color = Color.FromArgb(150, 150, 255); ;
            PaletteMembers["Stake Button - Stake 2"].Color = Color.FromArgb(100, 100, 255); ;
            PaletteMembers["Stake Button - Liability 1"].Color = Color.FromArgb(255, 150, 255); ;
            PaletteMembers["Stake Button - Liability 2"].Color = Color.FromArgb(255, 150, 255); ;
            PaletteMembers["Stake Button - Tick_Profit 1"].Color = Color.FromArgb(255, 150, 150); ;
            PaletteMembers["Stake Button - Tick_Profit 2"].Color = Color.FromArgb(255, 150, 150); ;
            PaletteMembers["Stake Button - Book 1"].Color = Color.FromArgb(100, 200, 100); ;
            PaletteMembers["Stake Button - Book 2"].Color = Color.FromArgb(100, 200, 100); ;
            PaletteMembers["Stake Button - Payout 1"].Color = Color.Gray;
            PaletteMembers["Stake Button - Payout 2"].Color = Color.Gray;

            ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.PurpleMist;

			// Toolbar Top becomes (239, 239, 239) and Toolbar Bottom (51, 89, 96); that second
			// value also becomes the MultiBet colour.
			PaletteMembers["Toolbar Top"].Color = PaletteMembers["Control Back Color"].Color;
			PaletteMembers["Toolbar Bottom"].Color = PaletteMembers["Header Light Shade"].Color;
		}

        /// <summary>
        /// The overlay applied at start-up for the Matchbook exchange. Unlike the other overlays,
        /// it sets the toolbar colours to fixed values instead of copying Control Back Color and
        /// Header Light Shade. As a result, Toolbar Top (172, 194, 196) differs from the panel
        /// background (163, 188, 190).
        /// </summary>
        static void SetMatchbook()
        {
            // Main Info Bar Background and Control Back Color get the same value, (163, 188, 190),
            // in this overlay.
            PaletteMembers["Main Info Bar Background"].Color = Color.FromArgb(163, 188, 190);
            PaletteMembers["Header Text"].Color = Color.White;
            PaletteMembers["Header{Sub} Text"].Color = Color.FromArgb(200, 200, 0);

            PaletteMembers["Back Header"].Color = Color.FromArgb(149, 205, 221);
            PaletteMembers["Back Detail"].Color = Color.FromArgb(222, 242, 254);
            PaletteMembers["Lay Header"].Color = Color.FromArgb(230, 165, 157);
            PaletteMembers["Lay Detail"].Color = Color.FromArgb(250, 210, 210);

            PaletteMembers["Control Back Color"].Color = Color.FromArgb(163, 188, 190);
            PaletteMembers["Coupon Button Outline"].Color = Color.FromArgb(213, 213, 213);        //Light Grey
            PaletteMembers["Back Button"].Color = Color.FromArgb(169, 225, 241);		       //Light Blue
            PaletteMembers["Back Shadow"].Color = Color.FromArgb(144, 143, 80);
            PaletteMembers["Lay Button"].Color = Color.FromArgb(255, 185, 171);		       //Light Pink
            PaletteMembers["Lay Shadow"].Color = Color.FromArgb(177, 78, 158);		       //Deeper Pink
            PaletteMembers["Line Separator"].Color = Color.FromArgb(213, 213, 213);               //Light Grey

            // Header Light Shade (177, 0, 0) set here is also what SetStandardPalette copies into
            // the MultiBet colour.
            PaletteMembers["Header{Sub} Dark Shade"].Color = Color.FromArgb(235, 0, 0);
            PaletteMembers["Header Light Shade"].Color = Color.FromArgb(177, 0, 0);
            PaletteMembers["Header Dark Shade"].Color = Color.FromArgb(141, 0, 0);

		PaletteMembers["Coupon Line Shade 1"].Color = Color.FromArgb(245, 235, 235);

			ApplicationOptionsManager.LadderOptions.TabColour.Value = eTabItemColor.Metro;

			PaletteMembers["Toolbar Top"].Color = Color.FromArgb(172, 194, 196);
			PaletteMembers["Toolbar Bottom"].Color = Color.FromArgb(123, 152, 155);
		}

		/// <summary>
		/// Handler for RestoreDefaults.OnChanged. It reapplies the stored palette through
		/// SetStandardPalette, which replaces every member's colour and so drops per-member and
		/// saved-scheme changes; the stored choice is written back unchanged.
		/// </summary>
		static void RestoreDefault()
		{
			SetStandardPalette(ApplicationOptionsManager.ApplicationOptions.CurrentPalette.Value);
		}

		#region Static Lookups

		/// <summary>
		/// Returns the member's cached brush, creating it on first use. The same instance goes to
		/// every caller and is recoloured in place by later colour changes. Throws
		/// KeyNotFoundException for an unregistered name.
		/// </summary>
		public static SolidBrush Brush(string pallettemember)
		{
			return PaletteMembers[pallettemember].Brush;
		}

		/// <summary>
		/// Works like Brush, but returns the member's cached Pen.
		/// </summary>
		public static Pen Pen(string pallettemember)
		{
			return PaletteMembers[pallettemember].Pen;
		}

		/// <summary>
		/// Returns the current colour by value; unlike the brush and pen, the returned Color does
		/// not follow later changes.
		/// </summary>
		public static Color Colour(string pallettemember)
		{
			return PaletteMembers[pallettemember].Color;
		}

		/// <summary>
		/// Changes one member and its cached brush and pen. With Refresh false no event fires, so a
		/// caller can set several members and raise PaletteChanged once on the last call.
		/// ColourChanger.SchemeChanged is never raised here, and CurrentPalette is left unchanged.
		/// </summary>
		public static void SetColour(string pallettemember, Color Color, bool Refresh)
		{
			PaletteMembers[pallettemember].Color = Color;
			if (Refresh)
				PaletteChanged.TriggerEvent();
		}

		/// <summary>
		/// Returns a new list of the registered names in the SortedList's key order. Callers can
		/// modify it without affecting the registry.
		/// </summary>
		public static List<string> GetMembers()
		{
			List<string> s = new List<string>();
			s.AddRange(PaletteMembers.Keys);
			return s;
		}

		#endregion

	}
}
