/*
 * Draws a progress bar itself instead of leaving it to the system. OnPaint draws the themed track
 * where visual styles are supported, then fills a ForeColor rectangle whose width is Value/Maximum
 * of the control's width. BorderStyle picks between an inset fill with a 2-pixel margin and a fill
 * with no margin.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Runtime.InteropServices;

namespace IxneNex.Dialog.CustomControls
{
  [ComVisible(false)]
  public class CustomProgressBar : ProgressBar
  {
    private ProgressBorderStyle borderStyle = ProgressBorderStyle.Default;

    public CustomProgressBar()
    {
      // Without UserPaint the system draws the bar and OnPaint is not used; double buffering stops
      // flicker from repainting.
      SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      SolidBrush brush = null;
      
      // The brush is always null here, so a new ForeColor brush is made on every paint and
      // disposed at the end.
      if (brush == null || brush.Color != this.ForeColor)
      {
        brush = new SolidBrush(this.ForeColor);
      }
      
      Rectangle rect = new Rectangle(0, 0, this.Width, this.Height);

      if (BorderStyle == ProgressBorderStyle.Default)
      {
        if (ProgressBarRenderer.IsSupported)
        {
          ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rect);
        }

        // Width 200, Value 50, Maximum 100 gives 200×0.5−4 = 96 pixels, drawn at (2,2) inside the
        // border.
        rect.Width = (int)((rect.Width * ((double)this.Value / (double)this.Maximum))) - 4;
        rect.Height = rect.Height - 4;

        e.Graphics.FillRectangle(brush, 2, 2, rect.Width, rect.Height);
      }
      else
      {
        if (ProgressBarRenderer.IsSupported)
        {
          ProgressBarRenderer.DrawHorizontalBar(e.Graphics, rect);
        }

        // With no margin, the same numbers give a fill 100 pixels wide from (0,0).
        rect.Width = (int)((rect.Width * ((double)this.Value / (double)this.Maximum)));
        rect.Height = rect.Height;

        e.Graphics.FillRectangle(brush, 0, 0, rect.Width, rect.Height);
      }
  
      brush.Dispose();
      brush = null;
    }

    /// <summary>
    /// Setting this does not invalidate the control, so the new style shows only on the next
    /// repaint.
    /// </summary>
    public ProgressBorderStyle BorderStyle
    {
      get
      {
        return this.borderStyle;
      }
        
      set
      {
        this.borderStyle = value;
      }
    }
  }
}
