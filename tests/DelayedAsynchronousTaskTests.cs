/*
 * Checks that a scheduled action runs once with its argument, after Schedule has returned and on a
 * thread other than the test's, and that the completion callback follows it.
 */
using System;
using System.Threading;
using Xunit;

namespace DalviTix.Tests
{
	public class DelayedAsynchronousTaskTests
	{
		[Fact]
		public void ActionRunsOnceWithItsArgumentOnAnotherThread()
		{
			bool scheduled = false;
			bool ranAfterSchedule = false;
			int calls = 0;
			string argument = null;
			int thread = 0;
			var done = new ManualResetEventSlim();
			var task = new DelayedAsynchronousTask<string>("news", a =>
			{
				ranAfterSchedule = scheduled;
				calls++;
				argument = a;
				thread = Environment.CurrentManagedThreadId;
			});

			task.Schedule(1, a => done.Set());
			// Set only after Schedule returns; the one-second delay leaves time for this before
			// the action reads it.
			scheduled = true;

			Assert.True(done.Wait(10000));
			Assert.True(ranAfterSchedule);
			Assert.Equal(1, calls);
			Assert.Equal("news", argument);
			Assert.NotEqual(Environment.CurrentManagedThreadId, thread);
		}
	}
}
