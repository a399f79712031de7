/*
 * Owner-draws each row of a checked list as a check box, an optional small icon and the item text,
 * laid out left to right or mirrored for right-to-left. Every item is cast to FilterDataItem. When
 * its ImageLocation is set, the icon is loaded from frmMain.IconsDir plus that path on each paint
 * and disposed right after drawing. Text colours follow selection, enabled state and
 * SelectionMode. Text goes through either GDI+ DrawString with StringFormat tab stops or
 * TextRenderer, depending on UseCompatibleTextRendering, and row measuring is left to the base
 * class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
 
 
 
namespace FenleVio.Controls.MatchedBetting
{
    public class CheckedListBoxEx : CheckedListBox
    {
        /// <summary>
        /// Pixel gap before the check box and between the check box, icon and text; the text start
        /// position is derived from it.
        /// </summary>
        internal int scaledListItemStartPosition = 1;

        /// <summary>
        /// Side length, in pixels, of both the check box and the icon square.
        /// </summary>
        private int idealCheckSize = 13;

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            object item = null;
            Image img = null;
            // A negative font height falls back to DefaultFont before any metrics are taken from
            // Font.
            if (Font.Height < 0)
            {
                Font = DefaultFont;
            }

            if (e.Index >= 0)
            {
                if (e.Index < Items.Count)
                {
                    item = Items[e.Index];
                    FilterDataItem fdi = (FilterDataItem)item;
                    if (fdi.ImageLocation != null)
                    {
                        img = Image.FromFile(frmMain.IconsDir+fdi.ImageLocation);
                    }
                }
                else
                {
                    // An index past the end of Items draws the control's Text instead of an item.
                    item = Text;
                }

                Rectangle rect = e.Bounds;

                int itemHt = ItemHeight;

                ButtonState state = ButtonState.Normal;
                if (e.Index < Items.Count && GetItemChecked(e.Index))
                    state |= ButtonState.Checked;

                //Measure area where you put checkbox image
                int yCenteringDistanceFromBorder = Math.Max((itemHt - idealCheckSize) / 2, 0);

                if (yCenteringDistanceFromBorder + idealCheckSize > rect.Height)
                    yCenteringDistanceFromBorder = rect.Height - idealCheckSize;

                Rectangle checkRect = new Rectangle(rect.X + scaledListItemStartPosition,
                    rect.Y + yCenteringDistanceFromBorder, idealCheckSize, idealCheckSize);
                // In right-to-left mode the box sits against the right edge, inset by the same
                // gap.
                if (RightToLeft == RightToLeft.Yes)
                    checkRect.X = rect.X + rect.Width - idealCheckSize - scaledListItemStartPosition;

                ControlPaint.DrawCheckBox(e.Graphics, checkRect, state);

                if (img!=null)
                {
                    
                    RectangleF rf = new RectangleF(checkRect.Width+scaledListItemStartPosition, checkRect.Y,
                                                    idealCheckSize, idealCheckSize);
                    e.Graphics.InterpolationMode =
                            System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    e.Graphics.DrawImage(img,rf);
                    // The icon is loaded on every paint, so it is disposed as soon as it has been
                    // drawn.
                    img.Dispose();
                }
                // Text starts after room for two 13-pixel squares (check box and icon) and three
                // gaps: 13*2 + 1*3 = 29 pixels in from the row's left edge.
                Rectangle textRect = new Rectangle(rect.X + idealCheckSize * 2 + scaledListItemStartPosition * 3,
                    rect.Y, rect.Width - (idealCheckSize * 2 + scaledListItemStartPosition * 3),
                    rect.Height);

                if (RightToLeft == RightToLeft.Yes)
                    textRect.X = rect.X;

                string s = "";
                // With SelectionMode.None the control's own colours are used, and the selection
                // highlight below is skipped.
                Color backgroundColorLocal = (SelectionMode == SelectionMode.None) ? BackColor : e.BackColor,
                      foreColorLocal = (SelectionMode == SelectionMode.None) ? ForeColor : e.ForeColor;

                if (!Enabled)
                {
                    foreColorLocal = SystemColors.GrayText;
                }

                Font f = Font;
                s = GetItemText(item);

                if (SelectionMode != SelectionMode.None && (e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    if (Enabled)
                    {
                        backgroundColorLocal = SystemColors.Highlight;
                        foreColorLocal = SystemColors.HighlightText;
                    }
                    else
                    {
                        backgroundColorLocal = SystemColors.InactiveBorder;
                        foreColorLocal = SystemColors.GrayText;
                    }
                }



                // Only the text area is filled, so the selection colour never covers the check box
                // or the icon.
                using (Brush backGroundColorBrush = new SolidBrush(backgroundColorLocal))
                    e.Graphics.FillRectangle(backGroundColorBrush, textRect);

                // The text is inset one pixel from the left and two from the bottom of the filled
                // area.
                Rectangle itemTextRect = new Rectangle(textRect.X + 1, textRect.Y,
                    textRect.Width - 1, textRect.Height - 2);


                if (UseCompatibleTextRendering)
                {
                    using (StringFormat format1 = new StringFormat())
                    {
                        if (UseTabStops)
                        {
                            // Tab width is 3.6 times the font height, and the first stop is
                            // shortened by the check box and two gaps. For example, Font.Height 13
                            // gives 46.8 and tab -15, so stops come at 31.8 and then every 46.8.
                            float chrWide = 3.6f * Font.Height;
                            float[] tabStops = new float[15];
                            float tab = -(idealCheckSize + scaledListItemStartPosition * 2);
                            for (int i = 1; i < tabStops.Length; i++)
                            {
                                tabStops[i] = chrWide;
                            }
                            if (Math.Abs(tab) < chrWide)
                            {
                                tabStops[0] = chrWide + tab;
                            }
                            else
                            {
                                tabStops[0] = chrWide;
                            }
                            format1.SetTabStops(0, tabStops);
                        }
                        else
                        {
                            if (UseCustomTabOffsets)
                            {
                                float[] tabOffsets = new float[CustomTabOffsets.Count];
                                CustomTabOffsets.CopyTo(tabOffsets, 0);
                                format1.SetTabStops(0, tabOffsets);
                            }
                        }
                        if (RightToLeft == RightToLeft.Yes)
                        {
                            format1.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                        }
                        format1.FormatFlags |= StringFormatFlags.NoWrap;
                        format1.Trimming = StringTrimming.None;
                        using (SolidBrush foreColorBrush = new SolidBrush(foreColorLocal))
                        {
                            e.Graphics.DrawString(s, f, foreColorBrush, itemTextRect, format1);
                        }
                    }
                }
                else
                {
                    TextFormatFlags flags1 = TextFormatFlags.Default;
                    // NoPrefix keeps '&' as a literal character instead of an underline marker.
                    // Tabs are expanded only when tab stops or custom offsets are enabled.
                    flags1 |= System.Windows.Forms.TextFormatFlags.NoPrefix;
                    if (UseTabStops || UseCustomTabOffsets)
                    {
                        flags1 |= TextFormatFlags.ExpandTabs;
                    }
                    if (RightToLeft == RightToLeft.Yes)
                    {
                        flags1 |= TextFormatFlags.RightToLeft;
                        flags1 |= TextFormatFlags.Right;
                    }


                    TextRenderer.DrawText(e.Graphics, s, f, itemTextRect, foreColorLocal, flags1);
                }
            }
        }
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // Row heights come from the base CheckedListBox, with no per-item measuring.
            base.OnMeasureItem(e);
            return;
  
        }
    }
}
