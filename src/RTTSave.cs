using UnityEngine;

public class RTTSave : MonoBehaviour
{
	private static int PIC_WIDTH = 256;

	public RenderTexture RTTTex;

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void OnClick()
	{

		if (RTTTex == null)

			return;
	}
}
