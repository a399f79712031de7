/*
 * Two video display sizes, with LARGE at 0 and SMALL at 1.
 */
namespace FenleVio.Controls.Video
{
    public enum VideoSizeEnum
    {
        LARGE,
        SMALL
    }
}
