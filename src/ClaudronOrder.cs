using UnityEngine;

/// <summary>
/// Delivery timer for an ordered cauldron, which adds it once the timer runs out.
/// </summary>
public class ClaudronOrder : DayTimer {
	protected override void notifyObserver(int daysAfterLimit) {
		// DayTimer fires on every later day too; the cauldron comes once, on the day the wait ends.
		if (daysAfterLimit == 0)
			Claudron.Instance.addClaudron(this);
	}
}
