using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Delivers notifications by name to subscribers, calling their public methodName(Notification).
/// </summary>
public class NotificationCenter
{
	#region Static Properties
	static NotificationCenter defaultCenter;
	public static NotificationCenter DefaultCenter {
		get {
			if (defaultCenter == null) {
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}
	#endregion

	#region Subscriptions
	class Subscription
	{
		public object subscriber;
		public string methodName;

		public bool Matches(object otherSubscriber, string otherMethodName)
		{
			return ReferenceEquals(subscriber, otherSubscriber) && methodName == otherMethodName;
		}
	}

	Dictionary<string, List<Subscription>> subscriptions = new Dictionary<string, List<Subscription>>();

	/// <summary>
	/// A subscriber is added once per notification name and method.
	/// </summary>
	public void AddSubscriber(string name, object subscriber, string methodName)
	{
		List<Subscription> list;
		if (!subscriptions.TryGetValue(name, out list)) {
			list = new List<Subscription>();
			subscriptions[name] = list;
		}
		if (list.Exists(s => s.Matches(subscriber, methodName))) {
			return;
		}
		list.Add(new Subscription { subscriber = subscriber, methodName = methodName });
	}

	public void RemoveSubscriber(string name, object subscriber, string methodName)
	{
		List<Subscription> list;
		if (subscriptions.TryGetValue(name, out list)) {
			list.RemoveAll(s => s.Matches(subscriber, methodName));
		}
	}
	#endregion

	#region Publishing
	/// <summary>
	/// Runs over a copy of the list, since a handler may unsubscribe or destroy itself; destroyed
	/// engine objects are skipped and dropped.
	/// </summary>
	public void PublishNotification(Notification notification)
	{
		List<Subscription> list;
		if (!subscriptions.TryGetValue(notification.name, out list)) {
			return;
		}
		foreach (Subscription subscription in list.ToArray()) {
			UnityEngine.Object engineObject = subscription.subscriber as UnityEngine.Object;
			if (subscription.subscriber is UnityEngine.Object && engineObject == null) {
				list.Remove(subscription);
				continue;
			}
			MethodInfo method = subscription.subscriber.GetType().GetMethod(subscription.methodName, new System.Type[] { typeof(Notification) });
			if (method != null) {
				method.Invoke(subscription.subscriber, new object[] { notification });
			}
		}
	}

	public void PublishNotification(object sender, string name)
	{
		PublishNotification(new Notification(sender, name));
	}
	#endregion
}
