/*
 * Clicking the mold opens the blacksmith order and marks it pressed; until then Update keeps its
 * outline red every frame. playSound plays the attached AudioSource and is called when an order's
 * metal is put in or taken out.
 */
using UnityEngine;

public class CastingMold : MonoBehaviour
{
	private AudioSource source;
	private Outline outline;
	private bool pressed;
	public static CastingMold _instance;
	public static CastingMold Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<CastingMold>();
				if (_instance == null) {
					_instance = new GameObject("castingMold").AddComponent<CastingMold>();
				}
			}
			return _instance;
		}
	}
    // Start is called before the first frame update
    void Start()
    {
	    source = GetComponent<AudioSource>();
	    outline = GetComponent<Outline>();
	    outline.OutlineColor = Color.red;
    }

    private void OnMouseDown() {
	    Blacksmith.Instance.getOrder();
	    pressed = true;
    }
    
    public void playSound() {
	    source.Play();
    }
    
    // Update is called once per frame
    void Update() {
	    if (!pressed) {
		    outline.OutlineColor = Color.red;
	    }
    }
}
