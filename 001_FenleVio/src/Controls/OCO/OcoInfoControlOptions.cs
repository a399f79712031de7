using FenleVio.Options;

namespace FenleVio.Controls.OCO
{
    /// <summary>
    /// Saved settings of the one-cancels-other panel (OcoInfoControlOptions.xml); the panel adds
    /// the values it keeps.
    /// </summary>
    public class OcoInfoControlOptions : ObjectOptions<OcoInfoControlOptions>
    {
        protected override OcoInfoControlOptions NewObjectOptions()
        {
            return new OcoInfoControlOptions();
        }

        protected override void SetObject(object obj)
        {
        }

        /// <summary>
        /// Called once the options are loaded.
        /// </summary>
        public void Initialise()
        {
        }
    }

    /// <summary>
    /// One-cancels-other orders: a pair of conditional bets where the placing of one cancels the
    /// other.
    /// </summary>
    public class OcoEntity
    {
        /// <summary>
        /// Raised when a conditional bet of a pair has been placed.
        /// </summary>
        public static readonly VoidEvent ConditionalBetPlaced = new VoidEvent();
    }
}
