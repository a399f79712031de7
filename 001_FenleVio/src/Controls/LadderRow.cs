using FenleVio.CoreDataTypes;
using FenleVio.Options;
using System;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;

namespace FenleVio.Controls
{
  public class LadderRow : Panel
  {
    public readonly Ladders Ladders;
    readonly LadderOptions LadderOptions;
    public LadderRow(LadderOptions Options, Ladders ladders)
    {
      this.Ladders = ladders;
      LadderOptions = Options;
      this.Dock = DockStyle.Bottom;
      this.DoubleBuffered = true;
    }
    /// <summary>
    /// Performs a layout of the control.       
    /// </summary>
    public void DoLayout()
    {
      this.SuspendLayout();
      AddNewControls();
      for (int i = 0; i < Controls.Count; i++)
      {
        // Ladders past the configured count are hidden rather than disposed, so they can be shown
        // again without being rebuilt.
        Controls[i].Visible = (i < Ladders.LadderColumns.Value);
        // Lays out the 'Ladder'.
        if (i < Ladders.LadderColumns.Value) { (Controls[i] as Ladder).DoLayout(); }
      }
      this.ResumeLayout();
    }
    /// <summary>
    /// Adds a 'Ladder' for each configured ladder column that has none yet.
    /// </summary>
    public void AddNewControls()
    {
      // Ladders are only ever added, never removed, so lowering the column count leaves spare
      // ladders that DoLayout hides.
      while (Ladders.LadderColumns.Value > Controls.Count)
      {
        Controls.Add(new Ladder(LadderOptions, this));
      }
    }
    /// <summary>
    /// Calls 'DoLayout()', then resets the back buffers for each 'Ladder'.
    /// </summary>                    
    public void ResetBackBuffers()
    {
      // Runs DoLayout first, which adds any missing ladders, so the loop below never indexes past
      // Controls.Count.
      DoLayout();
      for (int i = 0; i < Ladders.LadderColumns.Value; i++)
      {
        (Controls[i] as Ladder).ResetBackBuffers();
      }
    }
    /// <summary>
    /// Updates each 'Ladder'.
    /// </summary>
    public void UpdateLadders(bool primary_ladder)
    {
      // Hidden ladders are updated too, as this walks every child control.
      foreach (Ladder ladder in Controls)
      {
        ladder.UpdateLadders(primary_ladder);
      }
    }
    /// <summary>
    /// Draws the background bitmaps through the first 'Ladder'.
    /// </summary>
    public void DrawBackgroundBitmaps()
    {
      // Only the first ladder is asked to draw; nothing is drawn when the row holds no ladders.
      if (Controls.Count > 0) { (Controls[0] as Ladder).DrawBackgroundBitmaps(); }
    }
    /// <summary>
    /// Retrieves the 'Ladder' for the specified 'Selection'.
    /// </summary>
    public Ladder GetLadder(Selection selection)
    {
      foreach (Ladder _ladder in Controls)
      {
        if (_ladder.Selection == selection) return _ladder;
      }
      return null;
    }
    /// <summary>
    /// Gets each visible 'Selection', and the 'Selection' position for that control.
    /// </summary>
    public void OnGetSelectionPositions(SortedList<Selection, int> list, int offset)
    {
      // Caps the count at the number of child controls, since a shown column count above
      // Controls.Count would index past the end; e.g. 6 columns with 4 ladders scans 4.
      int result = (Ladders.LadderColumns.Value <= Controls.Count) ? Ladders.LadderColumns.Value : Controls.Count;
      try
      {
        if (result > 0)
        {
          for (int i = 0; i < result; i++)
          {
            Ladder ladder = Controls[i] as Ladder;
            if (ladder.Visible && ladder.Selection != null)
            {
              // Keeps the first position seen for a selection, because SortedList.Add throws on a
              // duplicate key; the position is offset plus the column index.
              if ((ladder.Selection != null) && (!list.ContainsKey(ladder.Selection)))
                list.Add(ladder.Selection, (offset + i));
            }
          }
        }
      }
      catch (Exception ex)
      {
        ErrorManager.LogException(this, nameof(OnGetSelectionPositions) + "(SortedList<Selection, int> list, int offset)", ex);
      }
    }
  }
}
