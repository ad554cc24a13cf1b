using UnityEngine;

public abstract class DayTimer : MonoBehaviour {
	public int daysCount = 10;
	protected int daysLeft;
	protected GameController gameController;
	protected abstract void notifyObserver(int daysAfterLimit);
	public virtual void notifyDayChange(int daysPassed = 1) {
		daysLeft -= daysPassed;
		// Fires on every day change once zero is reached, passing the number of days past the
		// limit.
		if (daysLeft <= 0) {
			notifyObserver(-daysLeft);
		}
	}

    void Start()
    {
	    // The countdown starts from daysCount when Start runs; PlantTimer restarts it for each plant.
	    daysLeft = daysCount;
	    gameController = GameController.Instance;
	    gameController.addDayTimer(this);
    }
}
