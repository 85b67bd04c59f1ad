/*
 * Post-processes each rendered camera frame through a material assigned at runtime.
 */
using UnityEngine;
    
public class OnRenderImageEffect : MonoBehaviour
{
    private Material material;

    public void SetMaterial(Material mat)
    {
        material = mat;
    }
    
    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Unity calls this after the camera renders; the material's shader writes the final image.
        Graphics.Blit(source, destination, material);
    }
}
