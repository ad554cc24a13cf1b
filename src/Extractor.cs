/*
 * Clicking the extractor sets isExtracting on the game controller and opens the book that Start
 * took from openedBook, so extraction runs through the book's page selection.
 */
using UnityEngine;

public class Extractor : MonoBehaviour {
	private GameController gameController;
	private AudioSource source;
	private Notebook book;
	public static Extractor _instance;
	public static Extractor Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<Extractor>();
				if (_instance == null) {
					_instance = new GameObject("Extractor").AddComponent<Extractor>();
				}
			}
			return _instance;
		}
	}

	private void OnMouseDown() {
		gameController.isExtracting = true;
		book.OnMouseDown();
	}
	public void playSound() {
		source.Play();
	}
	// Start is called before the first frame update
	void Start() {
		source = GetComponent<AudioSource>();
		gameController = GameController.Instance;
		// Read once in Start; openedBook must already be set by then.
		book = gameController.openedBook;
	}

	// Update is called once per frame
	void Update() {

	}
}
