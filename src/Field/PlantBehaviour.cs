using UnityEngine;

/// <summary>
/// Draws one plant sprite on a tile.
/// </summary>
public partial class PlantBehaviour : MonoBehaviour
{
}
