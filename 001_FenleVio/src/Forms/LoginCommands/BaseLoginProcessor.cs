namespace FenleVio.Forms.LoginCommands
{
    /// <summary>
    /// A login step: execute runs this step, then the step linked by Next, unless a step has set
    /// the login data's Terminate.
    /// </summary>
    public abstract class BaseLoginProcessor : ILoginProcessor
    {
        private ILoginProcessor next;

        /// <summary>
        /// Links the step that follows this one and returns it, so steps can be chained.
        /// </summary>
        public ILoginProcessor Next(ILoginProcessor nextProcessor)
        {
            next = nextProcessor;
            return nextProcessor;
        }

        public void execute(ILoginData data)
        {
            doExecute(data);
            if (next != null && !data.Terminate)
            {
                next.execute(data);
            }
        }

        protected abstract void doExecute(ILoginData data);
    }
}
