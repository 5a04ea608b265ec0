/*
 * Collectible that, when touched by an empty-handed player, reports the pickup to GameWorld and
 * destroys itself.
 */
using UnityEngine;

public class PickUpScript : MonoBehaviour
{
    //GameWorld gameObject
    public GameObject gameWorld;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The holding check means only one item is carried at once.
        if (other.tag == "Player" && gameWorld.GetComponent<GameWorld>().GetIsHoldingItem() == false)
        {
            gameWorld.GetComponent<GameWorld>().TriggerPickup();
            Destroy(this.gameObject);
        }
    }
}
