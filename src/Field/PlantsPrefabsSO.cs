/*
 * An asset holding the shared plant prefab and the table that maps plant types to sprites.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "PlantsPrefabsSO", menuName = "ScriptableObjects/PlantsPrefabsSO", order = 1)]
public class PlantsPrefabsSO : ScriptableObject
{
    public PlantBehaviour plantPrefab;

    [SerializeField] List<PlantPair> plantPairs = new();

    public Sprite GetSprite(PlantType type)
    {
        // A linear search where the first matching pair wins. With no match, Find yields a default
        // pair whose sprite is null, which PlantBehaviour.SetSprite logs as an error.
        return plantPairs.Find(p => p.plantType == type).sprite;
    }


    [System.Serializable]
    public struct PlantPair
    {
        public PlantType plantType;
        public Sprite sprite;
    }

}
