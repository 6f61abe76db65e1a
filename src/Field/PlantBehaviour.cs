/*
 * The plant view on a tile: it shows a sprite's texture on a renderer and toggles its own
 * visibility.
 */
using FarmModule.Interface;
using UnityEngine;

public class PlantBehaviour : MonoBehaviour, IPlantView
{
    [SerializeField]
    Renderer quad;

    public void SetSprite(Sprite sprite)
    {
        if (sprite == null)
        {
            Debug.LogError("NO SPRITE FOR PLANT");
            return;
        }

        // If no renderer was assigned, the first one among the children is looked up and cached in
        // the field for later calls.
        if (quad == null)
        {
            quad = GetComponentInChildren<Renderer>();
        }

        if (quad == null)
        {
            Debug.LogError("NO QUAD RENDERER FOR PLANT");
            return;
        }

        quad.material.mainTexture = sprite.texture;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
