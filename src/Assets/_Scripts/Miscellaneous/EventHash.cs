/*
 * Hands out a small number per behaviour: each new MonoBehaviour gets the dictionary's current
 * count, so ids run 0, 1, 2 in order of first call.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EventHash
{
	private static Dictionary<MonoBehaviour, byte> _eventID;


	private static Dictionary<MonoBehaviour, byte> EventID
	{
		get
		{
			if (_eventID == null)
			{
				_eventID = new Dictionary<MonoBehaviour, byte>();
			}
			return _eventID;
		}
	}

	public static byte GetID(MonoBehaviour monoBehaviour)
	{
		if (EventID.ContainsKey(monoBehaviour))
		{
			return EventID[monoBehaviour];
		}

		// The byte cast wraps, so the 257th distinct behaviour gets 0 again.
		byte id = (byte)EventID.Count;
		EventID.Add(monoBehaviour, id);

		return id;
	}
}
