/*
 * Adds a priority and an abstract weight to exchange tasks and starts them asynchronously. The
 * copy constructor chains to the main constructor, so a derived task takes the source task's
 * exchange type and priority.
 */
using BetfairAPI.Betfair.Sports.Exchange;
using static BetfairAPI.TaskBase.BetfairAPITask;
using System;

namespace BetfairAPI.TaskBase
{
	public abstract class SportsExchangeWeightedTask : SportsExchangeTask
	{
		public abstract int Weight
		{
			get;
		}

		protected SportsExchangeWeightedTask
		(
			SportsExchangeWeightedTask task,
			APIRequest request,
			ProductExchange exchange
		)
		: this
		(
			task.BetfairExchangeType,
			request,
			task.Priority,
			exchange
		)
		{
		}

		/// <summary>
		/// Starts as Medium, but each constructor overwrites it through Priority.
		/// </summary>
		public APITaskPriorityEnum priority = APITaskPriorityEnum.Medium;

		protected SportsExchangeWeightedTask
		(
			BettingExchangeType exch,
			APIRequest request,
			APITaskPriorityEnum priority,
			ProductExchange exchange
		)
		: base ( exch, request, exchange )
		{
			Priority = priority;
		}

		public APITaskPriorityEnum Priority
		{
			get
			{
				return priority;
			}
			set
			{
				priority = value;
			}
		}

		public void ExecuteTaskAsync
		(
			APITaskPriorityEnum priority
		)
		{
			Priority = priority;
			ExecuteTaskAsync();
		}

		new void ExecuteTask()
		{
			// Throws on every call; weighted tasks are started through ExecuteTaskAsync instead.
			throw new Exception
			(
				"SportsExchangeWeightedTask -- You can not Executed weighted tasks synchronously"
			);
		}
	}
}
