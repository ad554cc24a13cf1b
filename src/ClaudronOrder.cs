using UnityEngine;

/// <summary>
/// Delivery timer for an ordered cauldron, which adds it once the timer runs out.
/// </summary>
public class ClaudronOrder : DayTimer {
	protected override void notifyObserver(int daysAfterLimit) {
		Claudron.Instance.addClaudron(this);
	}
}
