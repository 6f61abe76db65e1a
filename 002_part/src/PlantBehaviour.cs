using UnityEngine;

/// <summary>
/// Draws one plant sprite on a tile.
/// </summary>
public class PlantBehaviour : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;

    public void SetSprite(Sprite sprite) => spriteRenderer.sprite = sprite;
}
