using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// One plant slot. A dryer counts days down unconditionally, while an activation slot only counts
/// on days it was activated.
/// </summary>
public class PlantTimer : DayTimer
{
    protected int notebookPageIndex;
    public bool dryer = true;
    protected bool empty = true, activated;
    protected string text = "";
    int daysSkipped;
    PlantBookOpener opener;
    protected float cost;

    protected void OnMouseDown()
    {
        // Created here because the opener needs a reference to this instance.
        if (opener == null)
        {
            opener = new PlantBookOpener(this);
        }

        if (!empty)
        {
            setText();
            gameController.setCanvas(false, text, false, "");
            gameController.setBack(false, null, "Poprzedni");
            gameController.setNext(false, null, "Następny");
            gameController.setDelete(true, throwAway, "Wyrzuć");
            if (!dryer)
            {
                gameController.setActivate(true, giveEnergy, "Aktywuj");
            }
        }
        else
        {
            opener.OnMouseDown();
        }
    }

    /// <summary>
    /// Sets text for prompter.
    /// </summary>
    protected virtual void setText()
    {
        text = gameController.getPlantName(notebookPageIndex) +
            "\nDni do końca: " + daysLeft;
    }

    /// <summary>
    /// Sets the plant in this instance.
    /// </summary>
    /// <param name="index">Index of chosen notebook page</param>
    protected virtual void set(int index)
    {
        empty = false;
        notebookPageIndex = index;
        daysLeft = daysCount;
    }

    /// <summary>
    /// Prompts player for set plant if possible.
    /// </summary>
    public void set()
    {
        // The plant is stored only if the controller grants it. The prompter is then redrawn in
        // its filled state.
        if (gameController.getPlant(dryer, cost))
        {
            set(gameController.activeBookIndex);
            OnMouseDown();
        }
    }

    //
    //	Throws plant away.
    //
    private void throwAway()
    {
        // With the slot now empty, OnMouseDown reopens the book for a new choice.
        delete();
        OnMouseDown();
    }

    //
    //	Deletes the plant.
    //	For internal usage only.
    //
    private void delete()
    {
        empty = true;
        daysSkipped = 0;
    }

    /// <summary>
    /// How many days passed.
    /// </summary>
    /// <param name="daysPassed"></param>
    override public void notifyDayChange(int daysPassed=1)
    {
        // Empty slots ignore day changes.
        if (empty)
            return;
        // Activation lasts for one day change only. A non-dryer left unactivated counts a skipped
        // day, whatever daysPassed is, and loses the plant on the fourth one.
        if (dryer || activated)
        {
            base.notifyDayChange(daysPassed);
            activated = false;
        }
        else if (++daysSkipped > 3)
            delete();
    }

    /// <summary>
    /// Decreases daysSkipped counter.
    /// </summary>
    public void giveEnergy()
    {
        // Costs 90 energy. On success it also offsets one skipped day.
        if (gameController.getEnergy(90))
        {
            GetComponent<AudioSource>().Play();
            --daysSkipped;
            activated = true;
        }
    }

    /// <summary>
    /// When the countdown ends, the plant goes to the controller as dried or activated, and the
    /// slot is emptied.
    /// </summary>
    protected override void notifyObserver(int daysAfterLimit)
    {
        gameController.insertPlant(notebookPageIndex, dryer);
        delete();
    }
}
