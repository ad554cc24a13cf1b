using UnityEngine;

public class Fairy : MonoBehaviour {

	private GameController gameController;

	private void OnMouseDown() {
		// Clicking the fairy runs GameController.test().
		gameController.test();
	}
	// Start is called before the first frame update
	void Start() {
		gameController = GameController.Instance;
	}

	// Update is called once per frame
	void Update() {

	}
}
