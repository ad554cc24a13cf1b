using UnityEngine;

public class CanvasOpenedObserver : MonoBehaviour {
	/// <summary>
	/// hold stays true until the canvas notifies observers.
	/// </summary>
	protected bool hold;
	public virtual void onNotify() {
		hold = false;
	}

	public bool isHolding() {
		return hold;
	}
	void Start() {
		
	}

	// Update is called once per frame
	void Update() {
		
	}
}
