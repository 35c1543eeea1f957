/*
 * Makes DotNetBar buttons blink by toggling their Checked state on one background worker per
 * button. A concurrent dictionary ties each button to its worker. StartBlinking creates and
 * registers the worker, then starts it with the rate in milliseconds, and the worker finds its
 * button by searching the dictionary for itself. Stopping requests cancellation, and the
 * completion handler unchecks the button and drops its entry. A separate helper reports the
 * display DPI relative to 96.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevComponents.DotNetBar;

using System.ComponentModel;
using System.Drawing;

namespace ButtonEffects {
	static class ButtonBlinker {
		//
		// PRIVATE FIELDS
		//

		private const int DEFAULT_RATE = 500;

		// Template dpi: 96
		private const float DEFAULT_TEMPLATE_DPI = 96.0F;

		/// <summary>
		/// Maps each blinking button to its worker; an entry lasts until the worker completes or
		/// StopAllBlinking finds it idle.
		/// </summary>
		private static readonly ConcurrentDictionary<ButtonX, BackgroundWorker> _dict = new ConcurrentDictionary<ButtonX, BackgroundWorker>();

		//
		// INTERNAL SCOPE
		//

		/// <summary>
		/// Get the DPI scale of the current display relative to 96 dpi.
		/// </summary>
		/// <returns>The DPI scale value.</returns>
		internal static float GetDpiScale() {
			using (var g = Graphics.FromHwnd(IntPtr.Zero)) {
				var retval = g.DpiX;
				// At 144 dpi this gives 144 / 96 = 1.5.
				retval /= DEFAULT_TEMPLATE_DPI;
				return retval;
			}
		}

		internal static void StartBlinking(ButtonX button) {
			StartBlinking(button, DEFAULT_RATE);
		}

		internal static void StartBlinking(ButtonX button, int rate) {
			// A null button or a rate below 1 ms does nothing.
			if (null == button || rate < 1)
				return;

			BackgroundWorker bw;
			if (_dict.ContainsKey(button)) {
				bw = _dict[button];
				if (null != bw) {
					// A button that is already blinking keeps its current rate.
					if (bw.IsBusy)
						return;
				}
			} else {
				// The worker must be registered before it runs, because DoWork looks up its button
				// in the dictionary.
				bw = CreateBackgroundWorker(button);
			}
			if (null != bw)
				bw.RunWorkerAsync(rate);
		}

		/// <summary>
		/// Stops signaling for all buttons if signaling exists.
		/// </summary>
		internal static void StopAllBlinking() {
			foreach (var kvp in _dict) {
				var bw = kvp.Value;
				// CancelAsync only effective if IsBusy is true.
				if (bw.IsBusy) {
					bw.CancelAsync();
				} else {
					// An idle worker will not raise RunWorkerCompleted, so its entry is removed
					// here instead.
					_dict.TryRemove(kvp.Key, out bw);
				}
			}
		}

		/// <summary>
		/// Stops signaling for the button if signaling exists.
		/// </summary>
		internal static void StopBlinking(ButtonX button) {
			if (!_dict.ContainsKey(button)) return;
			var bw = _dict[button];
			// CancelAsync only effective if IsBusy is true.
			if (null != bw && bw.IsBusy) {
				bw.CancelAsync();
			}
		}

		//
		// PRIVATE SCOPE
		//
		private static void bw_DoWork(object sender, DoWorkEventArgs e) {
			var rate = (e.Argument is int) ? (int)e.Argument : DEFAULT_RATE;
			var bw = sender as BackgroundWorker;
			if (null == bw) return;
			var btn = (from _ in _dict.Select(kvp => new { kvp })
					   let kvp = _
					   where kvp.kvp.Value == bw
					   select kvp.kvp.Key)
				.FirstOrDefault();
			if (null == btn) return;
			while (!bw.CancellationPending) {
				// The loop runs off the UI thread, so Checked is flipped through Invoke; each pass
				// is half a blink cycle.
				btn.Invoke((Action)(() => btn.Checked = !btn.Checked));
				Thread.Sleep(rate);
			}
		}

		private static void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
			var bw = sender as BackgroundWorker;
			if (null == bw) return;
			var btn = (from _ in _dict.Select(kvp => new { kvp })
					   let kvp = _
					   where kvp.kvp.Value == bw
					   select kvp.kvp.Key)
				.FirstOrDefault();
			if (null == btn) return;
			// Leaves the button unchecked, whatever state the last toggle left.
			btn.Checked = false;
			_dict.TryRemove(btn, out bw);
		}

		private static BackgroundWorker CreateBackgroundWorker(ButtonX button) {
			var retval = new BackgroundWorker { WorkerSupportsCancellation = true };
			retval.DoWork +=
				bw_DoWork;
			retval.RunWorkerCompleted +=
				bw_RunWorkerCompleted;
			_dict.TryAdd(button, retval);
			return retval;
		}
	}
}
