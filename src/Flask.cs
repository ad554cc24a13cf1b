/*
 * Unity component for one flask: Start registers it with the GameController and resets its page,
 * clicking it shows the contents with action buttons, and the player can dilute, discard or brew
 * the mixture. StartDecoct and StopDecoct swap the state object and set the brew start time. While
 * brewing is not stopped, Update passes the page's proportions and scaled elapsed time to that
 * state each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class Flask : MonoBehaviour
{
    public GameController.page pg = new GameController.page();
    private int index;
    private GameController gameController;
    public GameController.page placebo;
    public bool decocted;
    public bool stop = true;
    public float decoctationTime;
    /// <summary>
    /// float.MaxValue means no brew is running, so Update's elapsed time clamps to zero.
    /// </summary>
    private float decoctationStartTime = float.MaxValue;
    public float knowledgeLevelModificator = 1;
    internal bool empty = true;
    public MixtureState state;

    internal void setQuantity()
    {
        int sum = 0;
        foreach(int a in pg.p.t)
        {
            sum += a;
        }
        // Integer division: proportions 60 and 90 sum to 150, giving an amount of 1.
        pg.ammount[0] = sum / 100;
    }
    public void dilute()
    {
        if (!decocted)
        {
            string ans = "Eliksir nie jest zwarzony. \nNie możesz go rozcieńczać.";
            gameController.setCanvas(false, ans, false, "");
            gameController.setBack(false, null, "Poprzedni");
            gameController.setActivate(false, null, "Wybierz");
            gameController.setNext(false, null, "Następny");
        }
        else
        {
            // Doubles the amount, lowers every effect level but the last, and raises the last one.
            pg.ammount[0] *= 2;
            for(int i = 0; i < pg.p.effect.Length - 1; i++)
            {
                pg.p.effect[i] = gameController.lowerlvl(pg.p.effect[i]);
            }
            pg.p.effect[pg.p.effect.Length - 1] = gameController.higherlvl(pg.p.effect[pg.p.effect.Length - 1]);
            gameController.test();
            Well.Instance.playSound();
        }
    }

    public void StopDecoct()
    {
        stop = true;
        if(decocted)
        {
            // The first call passes true with an empty message before the second call sets the
            // actual text.
            gameController.setCanvas(true, "", false, "");
            gameController.setCanvas(false, "Wygląda na to, ze warzenie odbyło się w sposób bezpieczny, ale czy efekty są porządane?", false, "");
            setQuantity();
        }
        // The decocted check above runs before the state, start time and elapsed time are reset.
        state = new MixtureStateStopped(this);
        decoctationStartTime = float.MaxValue;
        decoctationTime = 0f;
    }
    
    public void StartDecoct(float startTime)
    {
        stop = false;
        state = new MixtureStateBomb(this);
        decoctationStartTime = startTime;
        decoctationTime = 0f;
    }
    

    public void OnMouseDown()
    {
        string status = "";
        if (decocted)
        {
            status = "Zwarzony\n";
        }
        else
        {
            status = "Niezwarzony\n";
        }
        gameController.setCanvas(false, status + pg.paging(false), false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
        gameController.activateIndex = index;
        gameController.setActivate(true, gameController.setActive, "Wybierz");
        gameController.setDelete(true, deleteWithCanvas, "Wyrzuć");
        // The merge button is offered only when this flask is not the currently active one.
        if (gameController.active != index)
        {
            gameController.setAdd(true, gameController.merge, "Dodaj do wywaru");
        }
    }
    public void delete()
    {
        empty = true;
        // newblank replaces the page through the ref parameter before the amount is zeroed.
        gameController.newblank(ref pg);
        pg.ammount[0] = 0;
        placebo = null;
        decocted = false;
        state = new MixtureStateStopped(this);
    }
    void deleteWithCanvas()
    {
        delete();
        OnMouseDown();
    }

    // Start is called before the first frame update
    void Start()
    {
        gameController = GameController.Instance;
        gameController.newblank(ref pg);
        state = new MixtureStateStopped(this);
        // The index returned here is what OnMouseDown stores as activateIndex and compares with
        // active.
        index = gameController.newFlask(this);
    }
    // Update is called once per frame
    void Update()
    {

        // Elapsed seconds are divided by 10, so 25 seconds after the start time gives 2.5.
        decoctationTime = Math.Max(gameController.getTime() - decoctationStartTime, 0) / 10f;
        if(!stop)
        {
            int[] proportions = pg.p.t;
            // The proportions array is passed by ref, so the state may replace the page's array
            // reference.
            state.updateState(ref proportions, decoctationTime);
        }
    }
}
