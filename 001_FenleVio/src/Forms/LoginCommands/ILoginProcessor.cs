/*
 * Login step that can be chained through Next and runs against shared login data.
 */
namespace FenleVio.Forms.LoginCommands
{
    public interface ILoginProcessor
    {
        ILoginProcessor Next(ILoginProcessor nextProcessor);
        void execute(ILoginData data);
    }
}
