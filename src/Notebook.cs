/*
 * Forwards clicks to a NotebookOpener, creating one when none is assigned. playSound plays the
 * attached AudioSource and stops it after audioLength seconds.
 */
using UnityEngine;

public class Notebook: MonoBehaviour{
    private GameController gameController;
    public NotebookOpener opener;
    public float audioLength = 2f;
    private float playAudioTime;
    private bool playAudio;
    private AudioSource source;

    // Start is called before the first frame update
    void Start(){
        gameController = GameController.Instance;
        source = GetComponent<AudioSource>();
        if(opener == null){
            opener = new NotebookOpener();
        }
    }

    public void OnMouseDown(){
        // Repeats the check from Start, so a click finds an opener whether or not Start has
        // already run.
        if(opener == null){
            opener = new NotebookOpener();
        }
        opener.OnMouseDown();
    }

    public void playSound(){
        source.Play();
        playAudioTime = audioLength;
        playAudio = true;
    }

    // Update is called once per frame
    void Update(){
        if(playAudio){
            playAudioTime-=Time.deltaTime;
            if(playAudioTime<=0){
                source.Stop();
            }
        }
    }
}
