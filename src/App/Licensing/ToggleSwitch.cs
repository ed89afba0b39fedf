namespace App.Licensing
{
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Windows.Forms;
  using Localization;

  /// <summary>
  /// CheckBox drawn as a rounded on/off switch, sized from 96-DPI base dimensions.
  /// </summary>
  public class ToggleSwitch : CheckBox
    {
        private const float BaseWidth = 60f; // Base width at 96 DPI
        private const float BaseHeight = 30f; // Base height at 96 DPI
        private const float BasePadding = 6f; // Base padding at 96 DPI
        private const float ThumbDiameterRatio = 0.55f; // Relative to base height
        private const float ThumbBorderRatio = 0.15f; // Relative to base width

        public ToggleSwitch()
        {
            // AutoSize off so the text-based sizing of CheckBox does not override the DPI size.
            this.AutoSize = false;
            UpdateSizeForScreenDPI();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Sizing is repeated once the handle exists so the actual screen DPI is used.
            UpdateSizeForScreenDPI(); // Adjust size once the control is created
        }

        private void UpdateSizeForScreenDPI()
        {
            using (Graphics g = this.CreateGraphics())
            {
                // At 144 DPI the factor is 1.5, giving a 90 x 45 control.
                float dpiAdjustment = g.DpiX / 96f; // Calculate DPI adjustment factor

                int adjustedWidth = (int)(BaseWidth * dpiAdjustment);
                int adjustedHeight = (int)(BaseHeight * dpiAdjustment);

                this.Size = new Size(adjustedWidth, adjustedHeight);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the background is painted by the base class; the normal check box glyph is not
            // drawn.
            base.OnPaintBackground(e);

            // Ensure smooth edges
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            // Adjust padding and sizes based on DPI
            float dpiAdjustment = e.Graphics.DpiX / 96f;
            int adjustedPadding = (int)(BasePadding * dpiAdjustment);
            // Arc diameter equals the inner height; at 96 DPI with height 30 it is 30 - 12 = 18.
            int adjustedBorderRadius = this.Height - (2 * adjustedPadding);

            // Draw rounded rectangle for the toggle background
            using (GraphicsPath path = new GraphicsPath())
            {
                // Left half-circle from 90 to 270 degrees, then the right one; CloseFigure joins
                // them into a pill.
                path.AddArc(adjustedPadding, adjustedPadding, adjustedBorderRadius, adjustedBorderRadius, 90, 180);
                path.AddArc(this.Width - adjustedBorderRadius - adjustedPadding, adjustedPadding, adjustedBorderRadius, adjustedBorderRadius, -90, 180);
                path.CloseFigure();

                // Enhanced color palette for background
                using (SolidBrush backgroundBrush = new SolidBrush(ColorTranslator.FromHtml(
                           this.Enabled ? (this.Checked ? StringTable.GetString168() : StringTable.GetString167()) : StringTable.GetString166())))
                {
                    e.Graphics.FillPath(backgroundBrush, path);
                }

                // Draw circle for the toggle slider
                int thumbDiameter = (int)(this.Height * ThumbDiameterRatio);
                // With height 30 the thumb is 16 pixels wide and offset 7 pixels from the top.
                int thumbTopOffset = (this.Height - thumbDiameter) / 2;
                // Checked puts the thumb at the right, inset by 15% of the width; otherwise at the
                // left with the same inset.
                int thumbLeftPosition = this.Checked
                    ? this.Width - thumbDiameter - (int)(this.Width * ThumbBorderRatio)
                    : (int)(this.Width * ThumbBorderRatio);

                Rectangle thumbRect = new Rectangle(thumbLeftPosition, thumbTopOffset, thumbDiameter, thumbDiameter);

                // Ensure thumb color palette adjusts with enabled state
                Brush thumbBrush = this.Enabled ? Brushes.White : Brushes.WhiteSmoke;
                e.Graphics.FillEllipse(thumbBrush, thumbRect);
            }
        }
    }

}
