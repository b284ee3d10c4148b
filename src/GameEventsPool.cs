/*
 * Keeps a static first-in, first-out queue of pending notifications in two parallel lists, one
 * texture and one text per event. Add appends to both lists, and EventRecieved drops the front of
 * each.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameEventsPool
{
	public static List<Texture2D> TexturesList= new List<Texture2D>();
	public static List<string> TextList= new List<string>();

	public static void Add(Texture2D texture, string text)
	{
		TexturesList.Add(texture);
		TextList.Add(text);
	}

	public static void EventRecieved()
	{
		// On an empty pool RemoveAt(0) throws, so check IsEventPending first.
		TexturesList.RemoveAt(0);
		TextList.RemoveAt(0);
	}

	public static bool IsEventPending()
	{
		if(TexturesList.Count != 0)
		{
			return true;
		}
		return false;
	}
}
