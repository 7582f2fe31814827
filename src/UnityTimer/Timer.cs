using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTimer {
/// <summary>
/// Runs an action once after the given seconds of game time.
/// </summary>
public class Timer {
	private static TimerRunner runner;

	private Action action;
	private float timeLeft;

	public Timer(Action action, float seconds) {
		this.action = action;
		timeLeft = seconds;
		// The first timer, or the first after the runner's object is gone, creates the runner.
		if (runner == null) {
			runner = new GameObject("UnityTimer").AddComponent<TimerRunner>();
		}
		runner.Timers.Add(this);
	}

	/// <summary>
	/// Ticks the timers each frame; a timer is dropped before its action runs.
	/// </summary>
	public class TimerRunner : MonoBehaviour {
		public List<Timer> Timers = new List<Timer>();

		void Update() {
			foreach (Timer timer in Timers.ToArray()) {
				timer.timeLeft -= Time.deltaTime;
				if (timer.timeLeft <= 0) {
					Timers.Remove(timer);
					timer.action();
				}
			}
		}
	}
}
}
