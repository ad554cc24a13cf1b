/*
 * Blurs each rendered frame by blitting the source into the target through a material that is
 * built from BlurShader in Start and destroyed with the component.
 */
using UnityEngine;

public class GaussianBlurEffect : MonoBehaviour
{
    private Material mBlurMat;
    public Shader BlurShader;

    // Use this for initialization
    void Start()
    {
        mBlurMat = new Material(BlurShader);

    }

    void OnDestroy()
    {
        Destroy(mBlurMat);
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnRenderImage(RenderTexture src, RenderTexture target)
    {


        if (mBlurMat == null)
        {

            return;

        }


        // The size of one texel across the width goes into all four components. For example, a
        // 500-pixel-wide source gives 0.002.
        float k1 = 1f / src.width;

        mBlurMat.SetVector("offsets", new Vector4(k1, k1, k1, k1));




        Graphics.Blit(src, target, mBlurMat);

    }
}
