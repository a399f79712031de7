/*
 * Runs an IClient's execute method on a background task and watches over it. Start creates a fresh
 * cancellation source and task, and attaches finished as a continuation. finished reads the shared
 * _stopRequested flag to tell a requested stop from a failure, and restarts the client after a
 * failure. Stop sets that flag before it cancels, so the continuation only reports a clean stop.
 * The setter and snapshot calls pass straight through to the client.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace BetfairAPI.TxOdds.Client
{
  public class ClientManager
  {
    private IClient _client;
    private Task task;
    /// <summary>
    /// Set by Stop before it cancels; finished reads it, and reads it again after the retry delay.
    /// </summary>
    private bool _stopRequested;
    /// <summary>
    /// Counts automatic restarts; it is reset to zero only when Stop ends a running task.
    /// </summary>
    private int retryCount;

    public ClientManager(IClient client)
    {
      _client = client;
    }

    public bool RetryOnFail { get; set; } = true;

    /// <summary>
    /// Replaced on each Start, so a source that Stop has already cancelled is never handed to a
    /// restarted client.
    /// </summary>
    private System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();

    public void SetUsers(List<TxOddsUserInfo> userInfos)
    {
      _client.SetUsers(userInfos);
    }
    public ConcurrentDictionary<long, TxOdds.Cache.MatchSnap>  getSnap()
    {
      return _client.getSnap();
    }

    public bool Running()
    {
      // Only the Running status counts, so a task still waiting to run, or one that has finished,
      // reports false.
      if(task == null || task.Status != TaskStatus.Running)
      {
        return false;
      }
      return true;
    }

    public bool Start()
    {
      if (task == null || task.Status != TaskStatus.Running)
      {
        _stopRequested = false;
        cts.Dispose();
        cts = new System.Threading.CancellationTokenSource();
        task = Task.Run(() => 
              { _client.execute(cts); 
              });
        // The continuation runs however the task ends, whether by normal return, exception or
        // cancellation.
        task.ContinueWith((tsk) => finished(tsk));
        return true;
      }

      return false;

    }
    private void finished(Task finishedTask)
    {
      // IsCompleted is true for every end state, so any end is treated as a failure unless Stop
      // has set the flag.
      if (_stopRequested == false && finishedTask.IsCompleted == true)
      {
        TxOddsEngine.Notify.TriggerEvent(new TxOddsEngineNotification("ERROR", "failed thread"));

        if ( this.RetryOnFail)
        {
          if (retryCount < 3)
          {
            TxOddsEngine.Notify.TriggerEvent(new TxOddsEngineNotification("ERROR", "will retry in 10 minutes"));
            retryCount++;

            // The wait grows with each try: 10, 20, then 30 minutes for retries one to three, and
            // it blocks this continuation's thread meanwhile.
            System.Threading.Thread.Sleep(retryCount * 600000);


            // Checked again because Stop may have been called during the wait.
            if (_stopRequested == false)
            {
              TxOddsEngine.Notify.TriggerEvent(new TxOddsEngineNotification("ERROR", "restarting failed thread"));
              Start();
            }
          }
          else
          {
            TxOddsEngine.Notify.TriggerEvent(new TxOddsEngineNotification("FATAL", "given up restarting failed thread"));
          }
        }
      }
      else
      {
        TxOddsEngine.Notify.TriggerEvent(new TxOddsEngineNotification("INFO", "TxOdds thread has stopped"));
      }
    }

    public bool Stop()
    {
      if (task == null || task.Status != TaskStatus.Running)
      {
        // A stop while no task runs also holds back a pending retry.
        _stopRequested = true;
      }
      if (task != null)
      {
        if (task.Status == TaskStatus.Running)
        {
          // Keeps a second Stop from cancelling and waiting a second time.
          if (_stopRequested == false)
          {
            _stopRequested = true;
            cts.Cancel();

            // Blocks until execute returns after seeing the cancellation; the continuation then
            // sees the flag and only logs a stop.
            task.Wait();
            task.Dispose();
            task = null;
            retryCount = 0;
          }
        }
      }
      return true;
    }

    public void SetExcludedCountries(List<long> ExcludedCountries)
    {
      _client.SetExcludedCountries(ExcludedCountries);
    }

    public void SetExcludedMainGroups(List<long> ExcludedMainGroups)
    {
      _client.SetExcludedMainGroups(ExcludedMainGroups);
    }

    public void SetExcludedGroups(List<long> ExcludedGroups)
    {
      _client.SetExcludedGroups(ExcludedGroups);
    }

  }
}
