/*
 * Hides the sprite renderer once play starts, so it stays visible in the editor. The reference is
 * filled by Reset, which Unity calls when the component is added or reset in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DisableSpriteRendererAfterAwake : MonoBehaviour
{
    [HideInInspector]
    public SpriteRenderer spriteRenderer;

    void Start()
    {
        spriteRenderer.enabled = false;
    }

    void Reset()
    {
        spriteRenderer = this.GetComponent<SpriteRenderer>();
    }
}
