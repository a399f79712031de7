/*
 * Draws a price-history chart next to the ladder. Each row cell holds a price and a list of bars,
 * one bar for each time step whose entry in the selection's LTPHistory equals that price. The
 * constructor subscribes Reset to four chart option changes, so any of them clears the chart cells
 * and repaints. PopulateColumn first gives the chart cells their prices in row order. It then asks
 * for as many history entries as bars fit across the column and adds the bars.
 */
using System;
using System.Collections.Generic;
using FenleVio.Options;
using FenleVio.CoreDataTypes;
using System.Drawing;

namespace FenleVio.Controls
{
	public class ChartColumn : LadderColumnData
	{
		public ChartColumn(Ladder ladder)
			: base(ladder)
		{
			DrawHorizontalLines = false;
			Ladder.Options.ChartDirection.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(Reset);
			Ladder.Options.ChartBarColour.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(Reset);
			Ladder.Options.ChartBarSpacing.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(Reset);
			Ladder.Options.ChartBarWidth.OnChanged.EventHandlers += new VoidEvent.VoidDelegate(Reset);
			Height = 100;
		}

        public override void SetTextCellAttributes(double price, TextLadderCell cell)
		{}

		public override ColumnDynamics ColumnDynamics
		{
			get { return Ladders.ChartColumnDynamics; }
		}

		public override Color ColumnDefaultBackColor
		{ get { return Palette.Colour("Ladder Chart Background"); } }

		public override LadderCell NewLadderCell 
		{ get { return new ChartLadderCell(this, TextCells.Count); } }

		public override void PopulateColumn(List<double> Odds)
		{
			AddNewCells();
			if (Ladder.Selection != null)
			{
				List<ChartLadderCell> chartcells = ChartCells;
				for (int index = 0; index < chartcells.Count && index < Odds.Count; index++)
				{
					chartcells[index].Price = Odds[index];
					chartcells[index].Bars.Clear();
				}
				// The history length is the number of bars that fit, e.g. a 100-pixel column with
				// bar spacing 5 requests 20 entries.
				List<double> history = Ladder.Selection.LTPHistory.GetHistory(Width / (int)Options.ApplicationOptionsManager.LadderOptions.ChartBarSpacing.Value);
				// When the history length equals the column width, the last entry gets no bar.
				for (int timeelapsed = 0; timeelapsed < history.Count - (Width == history.Count ? 1 : 0); timeelapsed++)
					for (int index = 0; index < chartcells.Count && index < Odds.Count; index++)
					{
						bool directionup = false;
						// Each entry is compared with the next one, e.g. 2.0 then 1.9 gives true.
						// The final entry has no successor, so it stays false.
						if (timeelapsed < history.Count - 1)
							directionup = history[timeelapsed] > history[timeelapsed + 1];
						// Prices are matched exactly, so a history value with no row on the ladder
						// adds no bar.
						if (history[timeelapsed] == chartcells[index].Price) 
							chartcells[index].Bars.Add(new ChartLadderCell.ChartBar(timeelapsed, directionup));
					}
			}
		}

		public void Reset()
		{
			foreach (ChartLadderCell cell in ChartCells)
				cell.Reset();
			Refresh();
		}
	}
}
