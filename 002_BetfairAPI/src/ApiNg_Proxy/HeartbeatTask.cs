namespace BetfairAPI.ApiNg_Proxy {
    using BetfairAPI.TaskBase;
    using System;

    /// <summary>
    /// Hooks into the recurring task queue; once half of the heartbeat interval
    /// has passed since the last trigger, execute() marks the new trigger time.
    /// </summary>
    public class HeartbeatTask {
        /// <summary>
        /// Static, so shared by every instance; zero or less disables the check.
        /// </summary>
        public static int HeartbeatInterval = 0;
        private DateTime LastTriggered = DateTime.MinValue;
        public readonly VoidEventWithParam<int> ActualTimeoutSeconds = new VoidEventWithParam<int>();

        /// <summary>
        /// Each instance subscribes to the recurring queue and is never unsubscribed.
        /// </summary>
        public HeartbeatTask() {
            BetfairAPITask.QueueRecursiveCalls.EventHandlers += Heartbeat;
        }

        private void Heartbeat() {
            if (HeartbeatInterval > 0) {
                // Integer division: an interval of 9 fires after 4 seconds, not 4.5.
                if ((DateTime.Now - LastTriggered).TotalSeconds >= HeartbeatInterval/2) {
                    execute();
                }
            }
        }

        private void execute() {
            LastTriggered = DateTime.Now;
        }
    }
}
