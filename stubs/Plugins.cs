// Stand-ins for the analytics and iOS native plug-ins (GoogleAnalytics, IOSSocialManager,
// IOSRateUsPopUp, CEvent, IOSDialogResult). No service is reached: a social post is written as a
// `post` line, and no dialog is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalytics {
	/// <summary>No analytics object is in the scenes, so this stays null.</summary>
	public static GoogleAnalytics instance;

	public void LogScreen(string title) {
	}
}

public class IOSSocialManager {
	static readonly IOSSocialManager shared = new IOSSocialManager();

	public static IOSSocialManager instance { get { return shared; } }

	public void FacebookPost(string text, Texture2D texture) { Console.WriteLine("post facebook " + text); }

	public void TwitterPost(string text, Texture2D texture) { Console.WriteLine("post twitter " + text); }
}

public enum IOSDialogResult { RATED, REMIND, DECLINED }

public class CEvent {
	public object dispatcher;
	public object data;
}

public class IOSRateUsPopUp {
	readonly Dictionary<string, Action<CEvent>> listeners = new Dictionary<string, Action<CEvent>>();

	public static IOSRateUsPopUp Create() { return new IOSRateUsPopUp(); }

	public void addEventListener(string eventName, Action<CEvent> listener) { listeners[eventName] = listener; }

	public void removeEventListener(string eventName, Action<CEvent> listener) { listeners.Remove(eventName); }
}
