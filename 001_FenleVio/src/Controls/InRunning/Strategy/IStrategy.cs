/*
 * Contract for a drawing and hit-testing strategy of the in-running selection progress view. Each
 * paint method draws one layer onto the PaintEventArgs graphics: back and lay areas, border,
 * scale, icon, odds, min/max rectangle, starting price, stake shading, mouse odds or profit and
 * loss. The conversion methods map between odds, steps and screen points. The mouse methods turn a
 * click position into odds, a bet side or a hedge. Every member receives the
 * InRunningSelectionProgress it works on.
 */
using System.Drawing;
using System.Windows.Forms;
using BetfairAPI.Betfair.Sports.Exchange;

namespace FenleVio.Controls.InRunning.Strategy
{
    internal interface IStrategy
    {
        void PaintBackLay(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        int getPosition(double odds, InRunningSelectionProgress selectionProgress);
        void PaintIconOdds(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress);
        void PaintMinMaxRectangle(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        void PaintStartingPrice(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        void PaintIcon(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress);
        double getStep(InRunningSelectionProgress selectionProgress);
        double getOdds(InRunningSelectionProgress selectionProgress);
        Point Point(double odds, InRunningSelectionProgress selectionProgress);
        void SizeControl(InRunningSelectionProgress selectionProgress);
        void PaintStakeShading(PaintEventArgs pevent, double odds, InRunningSelectionProgress selectionProgress);
        double getOddsByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress);
        BetTypeEnum getBetTypeEnum(MouseEventArgs mouseEvent, InRunningSelectionProgress selectionProgress);
        void PaintMouseOdds(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        void PaintProfitLoss(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        void HedgePriceByPosition(MouseEventArgs position, InRunningSelectionProgress selectionProgress);
        bool HedgedBet(MouseEventArgs position, InRunningSelectionProgress selectionProgress);
        void PaintScale(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
        void PaintBorder(PaintEventArgs pevent, InRunningSelectionProgress selectionProgress);
    }
}
