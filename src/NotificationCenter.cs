using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Passes named notifications to the components that observe them; posting a name calls the
/// method of that name on each observer.
/// </summary>
public class NotificationCenter : MonoBehaviour
{
	private static NotificationCenter defaultCenter;

	private Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter
	{
		get
		{
			// Made again when a level load has destroyed the last one.
			if(!defaultCenter)
			{
				GameObject _object = new GameObject("Default Notification Center");

				defaultCenter = _object.AddComponent<NotificationCenter>();
			}
			return defaultCenter;
		}
	}

	public void AddObserver(Component observer, string name)
	{
		if(!observers.ContainsKey(name))
		{
			observers[name] = new List<Component>();
		}
		if(!observers[name].Contains(observer))
		{
			observers[name].Add(observer);
		}
	}

	public void PostNotification(Component sender, string name)
	{
		if(!observers.ContainsKey(name))
		{
			return;
		}

		// Destroyed observers are dropped; a copy is walked, so a handler may post or observe.
		observers[name].RemoveAll(observer => !observer);

		foreach(Component observer in observers[name].ToArray())
		{
			observer.SendMessage(name, SendMessageOptions.DontRequireReceiver);
		}
	}
}
