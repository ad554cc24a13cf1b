/*
 * A TimeManager whose prompter adds a sleep-duration request to the day and time, enables quantity
 * input and wires the select button to GameController.sleep.
 */
using UnityEngine;
using UnityEngine.Events;

public class Sleep : TimeManager
{

    private void OnMouseDown()
    {
        setCanvas();
        gameController.setQuantity(true, null);
    }

    // Use this for initialization
    void Start()
    {
        gameController = GameController.Instance;
        gameController.addCanvasObserver(this);
    }

    /// <summary>
    /// The text must be complete before base.setCanvas sends it to the prompter.
    /// </summary>
    protected override void setCanvas()
    {
        setText();
        text += "Ustaw czas, przez jaki chcesz spać (00h00m00s): ";
        base.setCanvas();
        gameController.setActivate(true, gameController.sleep, "Wybierz");
    }
}
