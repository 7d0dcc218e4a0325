/*
 * Checks how a Future ends: a failure with no Catch is rethrown by Eval, a cancel completes it
 * with a null result, and a timed-out wait goes to its Catch.
 */
using System;
using Online.Common;
using Xunit;

namespace Samurai.Tests
{
	public class FutureTests
	{
		[Fact]
		public void FailureWithoutCatchIsRethrownAndCancelEndsQuietly()
		{
			var failed = new Future("failed");
			failed.Fail(new InvalidOperationException("x"));
			Assert.Throws<InvalidOperationException>(() => failed.Eval());

			var cancelled = new Future("cancelled");
			cancelled.Cancel();
			Assert.True(cancelled.IsComplated);
			Assert.Null(cancelled.Eval());
		}

		[Fact]
		public void WaitingFutureTimesOutIntoCatch()
		{
			Exception caught = null;
			var f = new Future("slow", 1).Catch(ex => { caught = ex; return null; });
			f.Eval();
			// The sleep lets the future's time limit pass before the second Eval.
			System.Threading.Thread.Sleep(20);
			Assert.Null(f.Eval());
			Assert.IsType<TimeoutException>(caught);
		}
	}
}
