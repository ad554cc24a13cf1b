/*
 * A plant slot that dries over a countdown of game time instead of counting days. Setting a plant
 * plays a sound, starts a 600-unit countdown and has a TimeManager re-show this slot's prompter.
 * Update lowers the countdown by scaled frame time. When the countdown runs out while the slot is
 * occupied, Update points the TimeManager at closeCanvas and returns the plant through
 * notifyObserver.
 */
using UnityEngine;
using UnityEngine.Events;

public class RuneDryer : PlantTimer
{
    private float timeNeeded = 600f;
    float timeLeft;
    TimeManager timeManager;
    AudioSource source;

    /// <summary>
    /// Day changes are ignored here; drying depends only on timeLeft.
    /// </summary>
    public override void notifyDayChange(int daysPassed = 1) { }

    protected override void setText()
    {
        cost = 10;
        text = gameController.getPlantName(notebookPageIndex) +
            "\nCzas do końca: " + TimeManager.TimeFormat.hmsFromFloat(timeLeft);
    }

    protected override void set(int index)
    {
        playSound();
        base.set(index);

        // The countdown restarts in full for each new plant.
        timeLeft = timeNeeded;

        if (timeManager == null)
        {
            var go = new GameObject("timeManager");
            timeManager = go.AddComponent<TimeManager>();
        }
        // The prompter's refresh call becomes this slot's click handler, so the remaining time
        // keeps updating while it is shown.
        timeManager.setCall(OnMouseDown);
        timeManager.OnMouseDown();
    }

    /// <summary>
    /// Plays the sound.
    /// </summary>
    public void playSound()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource>();
        }
        source.Play();
    }

    // Update is called once per frame
    void Update()
    {
        if (timeManager == null)
        {
            var go = new GameObject("timeManager");
            timeManager = go.AddComponent<TimeManager>();
        }

        // The countdown runs even when the slot is empty, but set resets it before a plant uses
        // it.
        timeLeft -= Time.deltaTime * GameController.timeSpeed;
        if (empty)
            return;
        if (timeLeft <= 0)
        {
            timeManager.setCall(gameController.closeCanvas);
            notifyObserver(0);
        }
    }
}
