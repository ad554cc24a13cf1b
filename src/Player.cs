/*
 * Tracks the player's stamina and cash. Each frame, stamina drains by scaled game time, and the
 * drain is faster after game time 46800. Once stamina hits zero, GameController energy is drawn
 * for the frame; if that fails, a faint message is shown and sleep is called with maxStamina.
 * getMoney deducts a cost when cash covers it and otherwise shows a message and returns false.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    public float maxStamina = 36000 /* 10 h */, cash = 100;

    float stamina;
    GameController gameController;
    public static Player _instance;
    public static Player Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Player>();
                if (_instance == null)
                {
                    var go = new GameObject("player");
                    _instance = go.AddComponent<Player>();
                }
            }
            return _instance;
        }
    }

    public void regainStamina(float gainedStamina)
    {
        // Clamps at maxStamina: with a maximum of 36000 and stamina at 35900, gaining 200 gives
        // 36000.
        if ((stamina += gainedStamina) > maxStamina)
            stamina = maxStamina;
    }

    // Use this for initialization
    void Start()
    {
        gameController = GameController.Instance;
        stamina = maxStamina;
    }

    // Update is called once per frame
    void Update()
    {
        float time = gameController.getTime();
        float drainRate;
        if (time > 46800)
            drainRate = 1.7f;
        else
            drainRate = 1.0f;
        float realDeltaTime = Time.deltaTime;
        // Drain is real frame time times rate times game speed; at timeSpeed 60 and rate 1, a 0.5
        // s frame costs 30 stamina.
        stamina = stamina - realDeltaTime * drainRate * GameController.timeSpeed;
        if (stamina <= 0)
        {
            stamina = 0;
            // With stamina at zero, energy is asked for this frame's real time, and the player
            // faints only when none is granted.
            if (!gameController.getEnergy(realDeltaTime))
            {
                gameController.setCanvas(false, "Zasłabłeś z wyczerpania.", false, "");
                gameController.setBack(false, null, "Poprzedni");
                gameController.setNext(false, null, "Następny");
                gameController.sleep(maxStamina);
            }
        }
    }

    internal bool getMoney(float cost)
    {
        // On failure, cash is left unchanged and the prompter shows a message.
        if (cash < cost)
        {
            gameController.setCanvas(false, "Nie stać cię.", false, "");
            gameController.setBack(false, null, "Poprzedni");
            gameController.setNext(false, null, "Następny");
            return false;
        }
        else
        {
            cash -= cost;
            return true;
        }

    }
}
