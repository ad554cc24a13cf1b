/// <summary>
/// When its days run out, asks the controller to charge rent.
/// </summary>
public class RentTimer : DayTimer
{
    public float rentCost = 100;

    protected override void notifyObserver(int daysAfterLimit)
    {
        gameController.checkRent(rentCost);
    }

    /// <summary>
    /// Resets the days left counter.
    /// </summary>
    internal void reset()
    {
        // Restores a full rent period.
        daysLeft = daysCount;
    }
}
