/*
 * Reports to the GameWorld whether a collider is inside this 2D trigger; GameWorld doubles health
 * drain and halves player speed while it is set.
 */
using UnityEngine;

public class BlackVoidScript : MonoBehaviour
{
    //Gameworld Object
    public GameObject gameWorld;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        gameWorld.GetComponent<GameWorld>().SetPlayerInVoid(true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        gameWorld.GetComponent<GameWorld>().SetPlayerInVoid(false);
    }
}
