using UnityEngine;

/// <summary>
/// GameWorld enables this only in GAME state, once the spawn animation has finished.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    //Speed of player
    public float playerSpeed = 5.0f;
    public float runSpeed = 10.0f;

    //Direction of player
    private Vector2 playerDirection;

    //Gameworld Object
    public GameObject gameWorld;

    //Helps Control player's animations
    private float horizontal;
    private float vertical;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Raw axes are -1, 0 or 1, so diagonal speed is about 1.41 times straight speed: 5 becomes
        // about 7.07.
        horizontal = Input.GetAxisRaw("Horizontal");
        vertical = Input.GetAxisRaw("Vertical");

        if(Input.GetButton("Sprint"))
        {
            playerDirection = new Vector2(horizontal * runSpeed, vertical * runSpeed);
        }
        else
        {
            playerDirection = new Vector2(horizontal * playerSpeed, vertical * playerSpeed);
        }

        
        //If the player is in the void, the player's will be slowed
        if(gameWorld.GetComponent<GameWorld>().GetIsPlayerInVoid())
        {
            // Speed is halved in the void, so sprint 10 becomes 5.
            playerDirection.x = playerDirection.x / 2;
            playerDirection.y = playerDirection.y / 2;
        }

        // Velocity is overwritten every frame, so any physics impulse lasts only one frame.
        this.gameObject.GetComponent<Rigidbody2D>().velocity = playerDirection;
    }
}
