/*
 * Exposes a settable height for live information controls.
 */
namespace FenleVio.Controls.LiveInfo
{
    public interface ILiveInfoControl
    {
        int Height { get; set; }
    }
}
