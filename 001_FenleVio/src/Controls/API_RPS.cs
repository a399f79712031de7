/*
 * Binds one spin box to the shared APICallOptions.MaxWeightedCost option in both directions. User
 * edits write the option, and the handler on its OnChanged event moves the box when the option
 * changes elsewhere. The handler is removed on dispose, because the option is reached through the
 * static ApplicationOptionsManager and its event would otherwise keep a reference to this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using FenleVio.CoreDataTypes;
using FenleVio.Options;

namespace FenleVio.Controls
{
    /// <summary>
    /// The API settings row for the most weighted API requests sent in one second
    /// (APICallOptions.MaxWeightedCost).
    /// </summary>
    public class API_RPS : Panel
    {
        private readonly Label Caption = new Label();
        private readonly NumericUpDown RequestsPerSecond = new NumericUpDown();

        public API_RPS()
        {
            Height = 26;
            Width = 558;

            RequestsPerSecond.Dock = DockStyle.Right;
            RequestsPerSecond.Width = 60;
            RequestsPerSecond.Minimum = 1;
            RequestsPerSecond.Maximum = 100;
            // Clamped to 1..100 before assigning, as NumericUpDown rejects values outside its
            // range; the ValueChanged handler is attached afterwards, so this first fill does not
            // write back.
            RequestsPerSecond.Value = Math.Max(RequestsPerSecond.Minimum, Math.Min(RequestsPerSecond.Maximum, ApplicationOptionsManager.APICallOptions.MaxWeightedCost.Value));
            RequestsPerSecond.ValueChanged += OnValueChanged;

            Caption.Dock = DockStyle.Fill;
            Caption.TextAlign = ContentAlignment.MiddleLeft;
            Caption.Text = TranslationManager.Translate("API Settings", "API Requests Per Second");

            Controls.Add(Caption);
            Controls.Add(RequestsPerSecond);

            ApplicationOptionsManager.APICallOptions.MaxWeightedCost.OnChanged.EventHandlers += OnOptionChanged;
        }

        private void OnValueChanged(object sender, EventArgs e)
        {
            ApplicationOptionsManager.APICallOptions.MaxWeightedCost.Value = (int)RequestsPerSecond.Value;
        }

        /// <summary>
        /// Follows the option when a layout load changes it.
        /// </summary>
        private void OnOptionChanged()
        {
            int value = ApplicationOptionsManager.APICallOptions.MaxWeightedCost.Value;
            // A value outside 1..100, such as 150, leaves the box showing its old number instead
            // of throwing. An in-range value equal to the box raises no ValueChanged, so no
            // write-back loop follows.
            if (value >= RequestsPerSecond.Minimum && value <= RequestsPerSecond.Maximum)
            {
                RequestsPerSecond.Value = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            ApplicationOptionsManager.APICallOptions.MaxWeightedCost.OnChanged.EventHandlers -= OnOptionChanged;
            base.Dispose(disposing);
        }
    }
}
