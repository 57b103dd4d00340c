/*
 * Runs the callback once, after the given delay, on the Xamarin.Forms timer. Stop cancels every
 * run that earlier Start calls scheduled.
 */
using System;
using System.Threading;

using Xamarin.Forms;

namespace App.Classes.Managers
{
	public class SyncGasInfoTimer
	{
		private readonly TimeSpan timespan;
		private readonly Action callback;

		private CancellationTokenSource cancellation;

		public SyncGasInfoTimer(TimeSpan timespan, Action callback)
		{
			this.timespan = timespan;
			this.callback = callback;
			this.cancellation = new CancellationTokenSource();
		}

		public void Start()
		{
			var cts = this.cancellation; // safe copy
			Device.StartTimer(this.timespan, () =>
			{
				if (cts.IsCancellationRequested) return false;
				this.callback.Invoke();
				return false;
			});
		}

		public void Stop()
		{
			// Swapping in a fresh source before cancelling makes the old timers skip their
			// callback, while the next Start captures an uncancelled source.
			var cts = Interlocked.Exchange(ref this.cancellation, new CancellationTokenSource());
			cts.Cancel();
		}
	}
}
