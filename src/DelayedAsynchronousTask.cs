using System;
using System.Threading.Tasks;

namespace DalviTix
{
	/// <summary>
	/// Runs an action on a thread-pool thread some seconds after Schedule, which returns at once.
	/// </summary>
	public class DelayedAsynchronousTask<T>
	{
		private T argument;
		private Action<T> action;

		public DelayedAsynchronousTask(T argument, Action<T> action)
		{
			this.argument = argument;
			this.action = action;
		}

		/// <summary>
		/// completed, when not null, runs after the action with the same argument.
		/// </summary>
		public void Schedule(int delaySeconds, Action<T> completed)
		{
			Task.Delay(TimeSpan.FromSeconds(delaySeconds)).ContinueWith(
				delegate
				{
					action(argument);
					if (completed != null)
						completed(argument);
				},
				TaskScheduler.Default);
		}
	}
}
