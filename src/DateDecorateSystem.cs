/*
 * At start, puts each item's decoration on its listed balls if today falls within the start-to-end
 * day range; the range may wrap past the year end.
 */
using UnityEngine;
using System;

public class DateDecorateSystem : MonoBehaviour
{

	[Serializable]
	public class DecorateItem
	{
		public ObjectData decorate;
		public CountryBallBase[] balls;
	}

	public string title;

	public string startTime;
	public string endTime;

	public DecorateItem[] list;

	void Start ()
	{
		
		DateTime start = DateTime.Parse (startTime);
		DateTime now = DateTime.Now;
		// The end is stretched to its last second, and an end before the start moves to the next
		// year, so 20 December to 5 January ends next 5 January at 23:59:59.
		DateTime end = DateTime.Parse (endTime).AddDays (1).AddSeconds (-1);
		if (end < start)
			end = end.AddYears (1);
		
		bool inRange = false;

		if (start < now && now < end)
			inRange = true;
		else {
			// The one-year shift lets early-January dates match a range that wraps into the next
			// year.
			now = now.AddYears (1);
			if (start < now && now < end)
				inRange = true;
		}


		print (start + "\n" + now + "\n" + end + "\n" + inRange);

		if (inRange == true) {
			


			foreach (var item in list) {
				foreach (var ball in item.balls) {
					ball.setObject (item.decorate);
				}

			}
		}

	}
}
