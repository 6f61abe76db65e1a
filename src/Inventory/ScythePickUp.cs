/*
 * When a collider carrying PlayerPlantCarierToInventory enters the trigger, gives that inventory
 * the scythe and destroys this pickup.
 */
using UnityEngine;

public class ScythePickUp : MonoBehaviour
{
    private void OnTriggerEnter(Collider other)
    {
        Debug.Log(other.name);
        var carrier = other.GetComponent<PlayerPlantCarierToInventory>();
        if (carrier)
        {
            carrier._inventory.PickUpScythe();
            Destroy(gameObject);
        }
    }
}
