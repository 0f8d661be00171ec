/*
 * Keeps one static, app-wide ordered list of activity types and a cursor into it. Intro pages use
 * it to move forward or back by starting the neighbouring activity and finishing the current one.
 * Pages are registered with Add before Start is called, and Start resets the cursor to the first
 * entry.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace AmazonPriceChecker_mono
{
	internal class IntroManager
	{
		static private LinkedList<Type> activities;
		static private LinkedListNode<Type> current;

		public static LinkedListNode<Type> GetNext()
		{
			return current.Next;
		}

		public static LinkedListNode<Type> GetPrev()
		{
			return current.Previous;
		}

		public static void Add(Type activity)
		{
			if (activities == null)
			{
				activities = new LinkedList<Type>();
			}
			activities.AddLast(activity);
		}

		public static void Remove(Type activity)
		{
			if (activities == null)
			{
				return;
			}
			activities.Remove(activity);
		}

		public static void Reset()
		{
			if (activities != null)
			{
				current = activities.First;
			}
		}

		/// <summary>
		/// Needs at least one earlier Add, because Reset only moves the cursor when the list
		/// exists.
		/// </summary>
		public static void Start(Activity act)
		{
			Reset();
			Intent intent = new Intent(act, current.Value);
			act.StartActivity(intent);
		}

		public static void ShowNext(Activity act)
		{
			// On the last entry this sets current to null and starts nothing, after which HasNext
			// returns false.
			current = GetNext();
			if (current != null)
			{
				Intent intent = new Intent(act, current.Value);
				act.StartActivity(intent);
				act.Finish();
			}
		}

		public static void ShowPrev(Activity act)
		{
			LinkedListNode<Type> prev = GetPrev();
			if (prev != null)
			{
				current = prev;
				Intent intent = new Intent(act, current.Value);
				act.StartActivity(intent);
				act.Finish();
			}
		}

		public static bool HasNext()
		{
			return ((current != null) && (current.Next != null));
		}

		public static void RemoveAll()
		{
			if (activities != null)
			{
				activities.Clear();
			}
		}
	}
}
