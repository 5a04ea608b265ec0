using UnityEngine;

public class SafeZoneScript : MonoBehaviour
{
    //GameworldObject
    public GameObject gameWorld;

    /// <summary>
    /// No tag is checked, so any collider entering or leaving toggles safety.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        //If player is in safe zone
        gameWorld.GetComponent<GameWorld>().SetPlayerSafe(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        //If player is in not safe zone
        gameWorld.GetComponent<GameWorld>().SetPlayerSafe(false);
    }
}
