/*
 * Implements polled futures: nothing runs by itself, the owner calls Eval repeatedly and treats
 * the returned future as the next state of a chain. A future moves once from Waiting to Complated
 * or Faulted, with the change made under a lock. After that, Eval returns whatever the complate or
 * fault callback builds, or null to end the chain. Then and Catch each store a single callback, so
 * a later call replaces an earlier one. Timeouts are checked only inside Eval and are measured
 * from the first Eval, not from construction.
 */
using System;
using System.Diagnostics;

namespace Online.Common
{
	public abstract class FutureBase : IFuture
	{
		protected enum Status
		{
			Waiting,
			Complated,
			Faulted,
		}
		/// <summary>
		/// Zero disables the timeout, because the stopwatch is never started and elapsed time stays
		/// 0; a negative value times out on the first Eval, since it is already below 0.
		/// </summary>
		private readonly int timeoutMillseconds;
		private readonly object lockObject;
		protected readonly Logger logger;
		private readonly string name;
		private readonly System.Diagnostics.Stopwatch timer;
		private bool timerStart;
		private Action update;
		private bool isStopped;
		private Status status;
		private Exception exception;
		protected Func<IFuture> complateCallback;
		protected Func<Exception,IFuture> faultCallback;

		protected FutureBase(string name, int timeoutMillseconds)
		{
			this.lockObject = new object();
			this.name = name ?? "-";
			this.timeoutMillseconds = timeoutMillseconds;
			this.logger = Logger.Instance("Future").Copy(this.ToString);
			this.status = Status.Waiting;
			this.timer = new System.Diagnostics.Stopwatch();
			this.complateCallback = defaultComplateCallback;
			this.faultCallback = defaultFaultedCallback;
			this.update = noop;
		}

		/// <summary>
		/// The hook runs at the start of every Eval, before the status is checked.
		/// </summary>
		public void Update(Action update)
		{
			this.update = update;
		}
		
		public void Fail(Exception exception)
		{
			// Only the first outcome counts: failing a settled future logs an error and leaves its
			// state and exception unchanged.
			if (!changeStatus(Status.Faulted)) { return; }
			this.exception = exception;
			if (exception is TimeoutException) { return; }
			logger.Warn("fail {0} {1}", exception.Message, exception.StackTrace);
		}
		
		public override string ToString()
		{
			return string.Format("Future({0} {1} {2} {3}){4}", name, status, isStopped?"STOP":"run", timer.ElapsedMilliseconds, (exception==null)?string.Empty : " " + exception.GetType().Name + "(" + exception.Message + ")");
		}
		
		public bool IsComplated { get { return status == Status.Complated || status == Status.Faulted; } }
		public Exception Exception { get { return exception; } }
		
		public void Cancel()
		{
			// Cancelling a settled future does nothing; a waiting one faults with
			// FutureCancelException, which the default fault callback ends quietly.
			if (status == Status.Waiting) {
				Fail(new FutureCancelException("Cancel " + ToString()));
			}
		}
		
		public IFuture Eval()
		{
			if (!timerStart)
			{
				// Started only on the first Eval, so time before the first poll is not counted.
				if (timeoutMillseconds > 0) { this.timer.Start(); }
				this.timerStart = true;
			}
			try
			{
				this.update();
				var r = eval();
				isStopped = (r==null);
				return r;
			}
			catch (Exception)
			{
				this.isStopped = true;
				throw;
			}
		}
		
		private IFuture eval()
		{
			switch (status) {
			case Status.Waiting:
				// The comparison is strict: with the default 3000, a poll at 3000 ms still waits,
				// while one at 3001 ms times out and goes straight to the fault callback in the
				// same Eval.
				if (timeoutMillseconds < timer.ElapsedMilliseconds) {
					var message=string.Format("timeout {0} > {1} : {2} ", timeoutMillseconds, timer.ElapsedMilliseconds, ToString());
					Fail(new TimeoutException(message));
					return faultCallback(exception);
				}
				// Returning itself keeps the caller polling this same future.
				return this;
			case Status.Complated:
				logger.Debug("success");
				timer.Stop();
				return complateCallback();
			case Status.Faulted:
				logger.Debug("fail");
				return faultCallback(exception);
			default:
				return null;
			}
		}
		
		private IFuture defaultComplateCallback() { return null; }
		private IFuture defaultFaultedCallback(Exception ex)
		{
			if (ex is FutureCancelException) { return null; }
			logger.Exception(ex);
			// Without a Catch, any fault other than a cancel is rethrown out of Eval to the
			// caller.
			throw ex;
		}
		
		protected bool changeStatus(Status status)
		{
			lock (lockObject)
			{
				var r = canChangeStatus(status);
				if (r)
				{
					logger.Debug("change status from={0} to={1}", this.status, status);
					this.status = status;
				}
				else
				{
					logger.Error("fail change from={0} to={1}", this.status, status);
				}
				return r;
			}
		}
		
		private bool canChangeStatus(Status status)
		{
			switch (this.status)
			{
				case Status.Waiting:
					switch (status)
					{
						case Status.Waiting:
							return false;
						case Status.Complated:
						case Status.Faulted:
							// The stopwatch stops at settlement, so ToString shows how long the
							// future waited.
							this.timer.Stop();
							return true;
						default:
							return false;
					}
				case Status.Complated:
				case Status.Faulted:
					return false;
				default:
					return false;
			}
		}

		private void noop() { }
	}

	public class Future : FutureBase
	{
		public Future(string name, int timeoutMillseconds = 3000) : base(name, timeoutMillseconds) { }
		
		public static Future Infinity()
		{
			// Timeout 0 means this future never times out; only Fail or Cancel ends it.
			return new Future("Infinity", 0);
		}
		
		public Future Then(Func<IFuture> complateCallback)
		{
			this.complateCallback = complateCallback;
			return this;
		}
		
		public Future Then(Action complateCallback)
		{
			// The Action form always ends the chain after the callback, because it returns null.
			this.complateCallback = () => { complateCallback(); return null; };
			return this;
		}
		
		public Future Catch(Func<Exception, IFuture> faultCallback)
		{
			this.faultCallback = faultCallback;
			return this;
		}
		
		public void Complate()
		{
			changeStatus(Status.Complated);
		}
	}

	public class Future<TResult> : FutureBase
	{
		bool hasValue;
		TResult value;
		
		public Future(string name, int timeoutMillseconds = 3000) : base(name, timeoutMillseconds) { }
		
		public Future<TResult> Then(Func<TResult, IFuture> complateCallback)
		{
			// The value is read when the callback runs, after Complate has stored it.
			this.complateCallback = () => complateCallback(value);
			return this;
		}
		
		public Future<TResult> Then(Action<TResult> complateCallback)
		{
			this.complateCallback = () => { complateCallback(value); return null; };
			return this;
		}
		
		public Future<TResult> Catch(Func<Exception, IFuture> faultCallback)
		{
			this.faultCallback = faultCallback;
			return this;
		}

		public TResult Value
		{
			get
			{
				if (!hasValue) { logger.Error("no set value"); throw new InvalidOperationException("no set value"); }
				return value;
			}
		}
		
		public void Complate(TResult value)
		{
			// A second Complate, or one after a fault, is ignored and the first value is kept.
			if (!changeStatus(Status.Complated)) { return; }
			hasValue = true;
			this.value = value;
		}
	}

	public class FutureError : IFuture
	{
		private readonly Exception exception;

		public FutureError(params IFuture[] futures)
		{
			// If several futures hold exceptions, the last one in argument order wins; if none do,
			// Exception stays null.
			foreach (var f in futures) {
				if (f.Exception != null) {
					exception = f.Exception;
				}
			}
		}
		
		public bool IsComplated { get { return true; } }
		public Exception Exception { get { return exception; } }
		/// <summary>
		/// It always reports complete and returns null, so a chain that reaches it ends at once.
		/// </summary>
		public IFuture Eval() { return null; }
		public void Cancel() { }
		public void Fail(Exception ex) { }
	}
}
