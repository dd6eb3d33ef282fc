/*
 * Applies one colour to every sprite renderer listed for this marker, so all its parts are tinted
 * together.
 */
using UnityEngine;

public class MiniMap_Sign : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer[] spriteRenderers;

    public void SetColor(Color _color)
    {
        for(int i=0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].color = _color;
        }
    }
}
