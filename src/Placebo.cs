/*
 * Drives a placebo prompter. A click hides the prompter's other buttons, shows the dropdowns and
 * quality slider, and wires an apply button to GameController.setPlacebo. set(ref page) plays a
 * sound, fills the page's effect array from the dropdown choices, writes the effects out and hides
 * the controls. While hold is set, Update keeps the slider's maximum equal to the current energy;
 * otherwise it hides the controls every frame. Instance returns a cached, found or newly created
 * Placebo.
 */
using UnityEngine;
using UnityEngine.UI;

public class Placebo : CanvasOpenedObserver
{
    public Dropdown[] effectNames;
    public Dropdown[] effects;
    public Text delayLabel;
    public Slider placeboQualitySlider;
    public Text placeboQualityLabel;
    public float placeboQuality = 100;
    GameController gameController;
    AudioSource source;

    public static Placebo _instance;
    public static Placebo Instance
    {
        get
        {
            // Caches the first Placebo found, or creates one on a new GameObject when none exists.
            if (_instance == null)
            {
                _instance = FindObjectOfType<Placebo>();
                if (_instance == null)
                {
                    var go = new GameObject("placebo");
                    _instance = go.AddComponent<Placebo>();
                }
            }


            return _instance;
        }
    }

    //
    //	Event when player click on site
    //
    void OnMouseDown()
    {
        // Clicks do nothing while getPlacebo returns true.
        if (gameController.getPlacebo())
            return;

        hold = true;
        gameController.setCanvas(false, "", false, "");
        gameController.setBack(false, null, "Poprzedni");
        gameController.setNext(false, null, "Następny");
        show();
        gameController.setActivate(true, set, "Nałóż");
    }

    /// <summary>
    /// Sets placebo.
    /// </summary>
    public void set()
    {
        gameController.setPlacebo();
    }

    /// <summary>
    /// Sets placebo and prints information about it.
    /// </summary>
    /// <param name="pg"></param>
    public void set(ref GameController.page pg)
    {
        playSound();

        // Dropdown values index this array, so value 0 gives whatever and value 4 gives none.
        GameController.lvl[] levels = { 
            GameController.lvl.whatever,
            GameController.lvl.minimum,
            GameController.lvl.medium,
            GameController.lvl.maximum,
            GameController.lvl.none,
        };

        pg.head = "Placebo\n\n";
        pg.ing = true;

        for (int i = 0; i < effectNames.Length; i++)
        {
            // Each effect name owns two consecutive slots in effect, and the name dropdown's value
            // picks one of the pair; for i = 1 with name value 1, slot 3 gets the level.
            int j = i * 2;

            pg.p.effect[j + effectNames[i].value] = levels[effects[i].value];
        }

        // The last effects dropdown's level goes into the slot mapped to DELAY.
        pg.p.effect[gameController.map["DELAY"]] = levels[effects[effects.Length - 1].value];

        gameController.writeOrderEffects(ref pg);

        hide();
    }

    /// <summary>
    /// Hides placebo prompter.
    /// </summary>
    public void hide()
    {
        changeEnabled(false);
    }

    public void changeEnabled(bool enabled)
    {
        // effects may be longer than effectNames, so names are toggled only for indexes that exist
        // in both.
        for (int i = 0; i < effects.Length; i++)
        {
            if (i < effectNames.Length)
                effectNames[i].gameObject.SetActive(enabled);
            effects[i].gameObject.SetActive(enabled);
        }

        delayLabel.gameObject.SetActive(enabled);
        placeboQualitySlider.gameObject.SetActive(enabled);
        placeboQualityLabel.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Shows placebo prompter.
    /// </summary>
    public void show()
    {
        changeEnabled(true);
    }

    private void changeLabel(float newValue)
    {
        // The label shows half the slider value, so a value of 150 reads 75%, while placeboQuality
        // keeps the raw value.
        placeboQualityLabel.text = "Jakość Placebo: " + newValue * 0.5f + "%";
        placeboQuality = newValue;
    }

    /// <summary>
    /// Plays sound.
    /// </summary>
    public void playSound()
    {
        source.Play();
    }

    // Use this for initialization
    void Start()
    {
        source = GetComponent<AudioSource>();
        gameController = GameController.Instance;

        // Clears runtime listeners before adding changeLabel, so it is not registered twice.
        placeboQualitySlider.onValueChanged.RemoveAllListeners();
        placeboQualitySlider.onValueChanged.AddListener(changeLabel);

        // Starts the label and placeboQuality from the current energy before the slider is
        // touched.
        changeLabel(gameController.getEnergy());

        hide();
    }

    // Update is called once per frame
    void Update()
    {
        if (hold)
        {
            float energy = gameController.getEnergy();
            // The slider cannot exceed the energy available at this frame.
            placeboQualitySlider.maxValue = energy;
            return;
        }
        hide();
    }
}
