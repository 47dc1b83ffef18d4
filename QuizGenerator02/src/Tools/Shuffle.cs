/*
 * Merges several lists into one, either pass by pass so that each list gives one item per pass, or
 * by inserting shorter lists at even gaps into a longer one. With shuffle on, each input list is
 * first copied in random order. With it off, the methods work on the caller's lists and change
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LannoTia.Tools;
namespace QuizGenerator02.Tools
{
	/// <summary>
	/// Mixes several lists of items into one list.
	/// </summary>
	class Shuffle
	{
		/// <summary>
		/// Logs the interleaved order of six sample groups.
		/// </summary>
		public static void Test()
		{
			List<object> testOutput = ShuffleEvenly(new List<List<object>>
			{
				new List<object> { "B", "B", "B" },
				new List<object> { "D", "D", "D" },
				new List<object> { "E", "E" },
				new List<object> { "A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A","A" },
				new List<object> { "C" },
				new List<object> { "F" }
			});

			Log.Trace("SHUFFLE OUTPUT:\n");
			int i = 0;
			foreach (var item in testOutput)
			{
				Log.Trace((++i) + ": " + item);
			}
			Log.Trace("SHUFFLE OUTPUT ENDED");
		}

		/// <summary>
		/// Takes one item from each list in turn, so the result starts with every list once.
		/// </summary>
		public static List<T> ShuffleStartDiverse<T>(List<List<T>> input, bool shuffle = true)
		{
			List<List<T>> lists = new List<List<T>>();
			if (shuffle)
			{
				Random rng = new Random();

				foreach (List<T> list in input)
				{
					lists.Add(list.OrderBy(a => rng.Next()).ToList());
				}
			}
			else
			{
				lists = input;
			}

			List<T> listEvenly = new List<T>();
			int count = 0;

			// Each pass takes the head of every non-empty list, and the loop ends on the first
			// pass that adds nothing; e.g. [A,A,A] and [B] give A, B, A, A.
			do
			{
				count = listEvenly.Count();
				foreach (List<T> list in lists)
				{
					if (list.Count > 0)
					{
						T item = list[0];
						list.Remove(item);
						listEvenly.Add(item);
					}
				}
			} while (listEvenly.Count != count);

			return listEvenly;
		}

        /// <summary>
        /// Spreads the items of the shorter lists evenly through the longest one.
        /// </summary>
		public static List<T> ShuffleEvenly<T>(List<List<T>> lists, bool shuffle = true)
		{
			List<List<T>> shuffledList = new List<List<T>>();

			if (shuffle)
			{
				Random rng = new Random();
                foreach (List<T> list in lists)
                {
                    shuffledList.Add(list.OrderBy(a => rng.Next()).ToList());
                }
			}
			else
			{
				shuffledList = lists;
			}

			if (lists.Count == 0)
			{
				return new List<T>();
			}

			if (lists.Count == 1)
			{
				// A single list comes back as the same object, neither copied nor reordered.
				return lists[0];
			}

			// With shuffle on, the two shortest lists are merged first and the result goes back in
			// with the rest, so each call has one list fewer until two remain; with it off, the
			// first two are merged in their given order.
			if (lists.Count > 2)
			{
				if (shuffle)
				{
					shuffledList.Sort((a, b) => a.Count - b.Count);
				}
				List<List<T>> output = new List<List<T>>();
				output.Add(ShuffleEvenly(new List<List<T>> { shuffledList[0], shuffledList[1] }, shuffle));
				for (int i = 2; i < shuffledList.Count; i++)
				{
					output.Add(shuffledList[i]);
				}
				return ShuffleEvenly(output, shuffle);
			}
            if (shuffle)
            {
				// Longest first, so the shorter list is spread into the longer one.
				shuffledList.Sort((a, b) => b.Count - a.Count);
            }
			List<T> longList = shuffledList[0];

			for (int i = 1; i < shuffledList.Count; i++)
			{
				List<T> shortList = shuffledList[i];

				// The insertion points split the long list into Count+1 even gaps, and the extra
				// +1 per step allows for the item just inserted; e.g. six long items and two short
				// ones give interval 2 and inserts at 2 and 5: L L S L L S L L.
				int newLength = shortList.Count + 1;
				float insertInterval = (float)longList.Count / newLength;

				float insertIndex = insertInterval;
				foreach (T item in shortList)
				{
					longList.Insert((int)insertIndex, item);
					insertIndex += insertInterval + 1;
				}
			}

			return longList;
		}
	}
}
