/*
 * Display and interaction options for the in-running view: button positions and count, finish-line
 * side, graph scale, min/max rectangle style, mouse button mapping, odds display, running icon and
 * stake button placement.
 */
namespace FenleVio.Controls.InRunning
{
    public enum ButtonPositionEnum
    {
        TOP_ONE,
        TOP_TWO,
        TOP_THREE,
        TOP_FOUR,
        BOTTOM_ONE,
        BOTTOM_TWO,
        BOTTOM_THREE,
        BOTTOM_FOUR
    }

    public enum CustomButtonsOptionsEnum
    {
        None,
        Two,
        Four
    }

    public enum FinishLineOptionsEnum
    {
        Right,
        Left,
        Bottom,
        Top
    }

    public enum GraphScaleOptionsEnum
    {
        Win,
        Tick
    }

    public enum MinMaxRectOptionsEnum
    {
        Off,
        Dotted,
        Solid
    }

    public enum MouseButtonOptionsEnum
    {
        Left_Only,
        Right_Only,
        Left_Back_Right_Lay,
        Left_Lay_Right_Back,
        Off
    }

    public enum MouseOddsDisplayOptionsEnum
    {
        Price,
        Implied_Percentage,
        Off
    }

    public enum MouseOddsOptionsEnum
    {
        Off,
        Finish,
        Start,
        Mouse
    }

    public enum OddsOptionsEnum
    {
        Best_Back,
        Best_Lay,
        LTP
    }

    /// <summary>
    /// Off is 0 here but 4 in MouseButtonOptionsEnum and 2 in MouseOddsDisplayOptionsEnum, so
    /// casting by number between these option enums does not keep the meaning.
    /// </summary>
    public enum OnOffOptionsEnum
    {
        Off,
        On
    }

    public enum RunningIconOptionsEnum
    {
        Silk,
        Circle,
        Horse
    }

    public enum StakeButtonOptionsEnum
    {
        Off,
        Right,
        Left,
        Bottom,
        Top
    }

    public enum StartFinishEnum
    {
        Finish,
        Start
    }
}
