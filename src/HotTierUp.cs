/*
 * Clicking the object raises a heat tier up to tierNum, reports it to Blacksmith and plays a short
 * sound that fades. Each frame, elapsed time is read from GameController's clock, which is treated
 * as wrapping every 24 hours. That time counts down the current tier, and the tier drops by one
 * when the countdown runs out. The fireplace tint and every light's intensity then drift toward
 * the fraction tier/tierNum.
 */
using UnityEngine;

public class HotTierUp : MonoBehaviour {
    public int tierNum = 5;
    private int tier = 0;
    public float maxLightIntensity = 7;
    public Renderer fireplace;
    public Light[] lights;
    public float tierLength = 10;
    private float tierLengthLeft;

    public float audioLength = 2f;
    private float playAudioTime;
    private bool playAudio;
    private AudioSource source;

    private void OnMouseDown(){
        if(tier < tierNum){
            tier++;
            tierLengthLeft = tierLength;
            Blacksmith.Instance.changeTier(tier);
            playSound();
        }
    }

    public void playSound(){
        source.volume = 0.5f;
        source.Play();
        playAudioTime = audioLength;
        playAudio = true;
    }

    // Start is called before the first frame update
    void Start(){
        source = GetComponent<AudioSource>();
        // This turns minutes into clock seconds, so tierLengthLeft can be compared with
        // differences of getTime; for example, 10 becomes 600.
        tierLength*=60;
    }

    private float lastUpdateTime;
    // Update is called once per frame
    void Update(){
        if(playAudio){
            playAudioTime-=Time.deltaTime;
            float delta = 0;
            // Starting from the 0.5 set in playSound, the volume falls by one unit per real second
            // while playAudioTime is still positive.
            if(playAudioTime<0){
                delta = 1f;
            } else {
                delta = -1f;
            }
            source.volume += Time.deltaTime*delta;
            if(playAudioTime<=0){
                source.Stop();
            }
        }
        float thisTime = GameController.Instance.getTime();

        float timeDifference = 0;
        // A reading smaller than the last one means the clock passed midnight, so a day in seconds
        // is added. For example, 10 after 86390 gives 20. On the first frame lastUpdateTime is 0,
        // so the whole current reading counts as elapsed.
        if(thisTime<lastUpdateTime){
            timeDifference = thisTime+24*60*60-lastUpdateTime;
        }else{
            timeDifference = thisTime-lastUpdateTime;
        }

        lastUpdateTime = thisTime;

        tierLengthLeft -= timeDifference;
        // At most one tier is lost per frame, and the countdown restarts at full length. So even a
        // large time jump lowers the tier by only one.
        if(tierLengthLeft<0 && tier!=0){
            tier--;
            tierLengthLeft = tierLength;
            Blacksmith.Instance.changeTier(tier);
        }

        var currentColor = fireplace.material.GetColor("_Color");
        float tierFraction = tier*1.0f/tierNum;
        
        // The fireplace grey moves toward tier/tierNum at a rate scaled by elapsed game time, not
        // frame time; a unit or more of it reaches the target.
        float grey = currentColor.r+(tierFraction-currentColor.r)*System.Math.Min(timeDifference, 1f);
        Color c = new Color(grey,grey,grey);
        fireplace.material.SetColor("_Color", c);

        float intens = tierFraction*maxLightIntensity;
        // Each light moves one unit per second toward the target. For example, tier 2 of 5 with
        // maxLightIntensity 7 gives a target of 2.8.
        foreach (var item in lights)
        {
            float delta = 0;
            if(item.intensity>intens){
                delta = -1f;
            }else if(item.intensity<intens){
                delta = 1f;
            }
            item.intensity += Time.deltaTime*delta;
        }
    }
}
