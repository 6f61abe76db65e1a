/*
 * Sends an object with PlayerMovement that enters this trigger to outTeleport's position, and
 * makes that destination ignore its own trigger for ignoreSeconds of unscaled time, so arriving
 * there doesn't send the player straight back.
 */
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public Teleport outTeleport;

    private float ignoreSeconds = 1f;
    private float _ignoreTill;

    private void TeleportThis(Transform other)
    {
        var cc = other.GetComponent<CharacterController>();
        // The controller is switched off while the position is assigned, so it can't override the
        // jump.
        cc.enabled = false;
        other.position = transform.position;
        _ignoreTill = Time.unscaledTime + ignoreSeconds;
        cc.enabled = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (Time.unscaledTime < _ignoreTill) return;
        Debug.Log(other.name);
        var playerController = other.GetComponent<PlayerMovement>();
        if (!playerController) return;
        outTeleport.TeleportThis(playerController.transform);
    }
}
