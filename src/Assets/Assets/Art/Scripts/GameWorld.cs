using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Owns the game state, health, overlays and pickup waves. START and DEATH move to GAME only after
/// the spawn animation finishes.
/// </summary>
public class GameWorld : MonoBehaviour
{
    //Gameobjects
    [Header("Gameplay Objects:")]
    public GameObject mainCamera;
    public GameObject player;
    public GameObject holdingCollectible;
    public GameObject[] pickupSpawnWaves;

    //UI Objects
    [Header("UI Objects:")]
    public GameObject startCanvas;
    public GameObject gameCanvas;
    public GameObject deathCanvas;
    public GameObject controlCanvas;
    public Image darknessImage;
    public Image blacknessImage;
    public Text lifeTxt;

    //Audio
    [Header("Audio:")]
    public AudioSource playerSFXSource;
    public AudioClip pickUpSFX;
    public AudioClip dropOffSFX;
    public AudioClip deathSFX;
    public AudioClip newWaveSFX;

    //Player's stats
    [Header("Player Stats:")]
    public float maxPlayerHealth = 100f;
    public float currentPlayerOutsideDamage = 10f;
    public float currentPlayerRegen = 5f;

    //Booleans
    private bool isPlayerSafe = true;
    private bool isHoldingItem = false;
    private bool isPlayerInVoid = false;
    private bool isWaveSpawned = false;
    private bool isSpawnAnimPlaying = false;
    private bool isDebugOn = false;

    //Variables
    private GameObject currentWave;
    private float currentPlayerHealth;
    /// <summary>
    /// Holds the starting max health. maxPlayerHealth decays during play and is reset to this value
    /// on drop-off and restart.
    /// </summary>
    private float storedMaxHealth;
    private float currentDarknessTranspo = 0f;
    private float lifeTimer = 0f;
    private float highestLife = 0f;
    private int numOfCollected = 0;

    //Game state enum
    private enum gameState
    {
        START,
        GAME,
        DEATH
    }

    //Current gamestate
    private gameState currentGameState = gameState.START;

    public void SetPlayerSafe(bool inPlayerSafe)
    {
        isPlayerSafe = inPlayerSafe;
    }

    public void SetPlayerInVoid(bool inVoid)
    {
        isPlayerInVoid = inVoid;
    }

    /// <summary>
    /// WaveScript calls this with false on every frame while its remaining count is zero or below.
    /// </summary>
    public void SetWaveSpawned(bool inWaveSpawned)
    {
        isWaveSpawned = inWaveSpawned;
    }

    public bool GetIsHoldingItem()
    {
        return isHoldingItem;
    }

    public bool GetIsPlayerInVoid()
    {
        return isPlayerInVoid;
    }

    // Start is called before the first frame update
    void Start()
    {
        //Sets player's health
        currentPlayerHealth = maxPlayerHealth;
        storedMaxHealth = maxPlayerHealth;

        //Collectible sprite
        holdingCollectible.SetActive(false);

        //Start Game State
        startCanvas.SetActive(true);
        gameCanvas.SetActive(false);
        deathCanvas.SetActive(false);
        player.GetComponent<PlayerControl>().enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        //Check debug on key
        if (Input.GetKeyDown(KeyCode.Space))
        {
            isDebugOn = !isDebugOn;
        }

        //Quits the game
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            Debug.Log("Player Quit.");
            Application.Quit();
        }

        //Check control key/ button
        if ((Input.GetKeyDown(KeyCode.E) || Input.GetKeyDown(KeyCode.JoystickButton1)) && 
            (currentGameState == gameState.START || currentGameState == gameState.DEATH))
        {
            // The control panel can only be toggled on the start and death screens.
            controlCanvas.SetActive(!controlCanvas.active);
        }

        //Check if after player spawn animation is finished
        if (isSpawnAnimPlaying == true && player.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PlayerAnimation"))
        {
            // Control is enabled here, not when R is pressed, so the player cannot move during the
            // spawn animation.
            currentGameState = gameState.GAME;
            player.GetComponent<PlayerControl>().enabled = true;
            isSpawnAnimPlaying = false;
        }


        switch (currentGameState)
        {
            case (gameState.GAME):
                //If player turns in an item
                if (isPlayerSafe && isHoldingItem)
                {
                    // The +20 below can push health past the max. UpdatePlayerHealth clamps it
                    // back in this same frame, because the player is safe.
                    playerSFXSource.PlayOneShot(dropOffSFX);
                    holdingCollectible.SetActive(false);
                    maxPlayerHealth = storedMaxHealth;
                    currentPlayerHealth += 20f;
                    numOfCollected ++;
                    isHoldingItem = false;

                    //Remove one from the remaining collectibles
                    currentWave.GetComponent<WaveScript>().SetRemainCollectibles(currentWave.GetComponent<WaveScript>().GetRemainCollectibles() - 1);
                    Debug.Log("Got Collectible");

                    //Destroys current wave
                    if(currentWave.GetComponent<WaveScript>().GetRemainCollectibles() <= 0)
                    {
                        // With the flag cleared, a new wave is spawned further down in this same
                        // frame.
                        isWaveSpawned = false;
                        Destroy(currentWave);
                    }
                }

                CountLifeTimer(); //Counts player's life time
                UpdatePlayerHealth(); //Updates player's health

                
                if (isWaveSpawned == false) //Check that no wave is spawned
                {
                    SpawnPickUpWave();
                }
                break;

            case (gameState.DEATH):
                //If player presses R: Restart Game
                if(Input.GetKeyDown(KeyCode.R)|| Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    //Set to the game state to the game
                    player.GetComponent<Animator>().SetTrigger("PlayerSpawn");
                    isSpawnAnimPlaying = true;

                    //Resets the life timer
                    lifeTimer = 0f;
                    numOfCollected = 0;

                    //Resets booleans
                    isPlayerSafe = true;
                    isHoldingItem = false; 

                    //Resets Player's position
                    player.transform.position = new Vector3(0f, 0f, 0f);

                    //Reset visual
                    mainCamera.GetComponent<Camera>().orthographicSize = 5f;
                    darknessImage.color = new Color(1f, 1f, 1f, 0f);
                    blacknessImage.color = new Color(1f, 1f, 1f, 0f);

                    //Resets Player's Health
                    maxPlayerHealth = storedMaxHealth;
                    currentPlayerHealth = maxPlayerHealth;

                    //Destroys current wave
                    Destroy(currentWave);
                    isWaveSpawned = false;
                    deathCanvas.SetActive(false);

                }
                break;

            case (gameState.START):
                //If player presses R to start the game
                if (Input.GetKeyDown(KeyCode.R) || Input.GetKeyDown(KeyCode.JoystickButton0))
                {
                    startCanvas.SetActive(false);
                    gameCanvas.SetActive(true);

                    player.GetComponent<Animator>().SetTrigger("PlayerSpawn");
                    isSpawnAnimPlaying = true;
                }
                break;
        }
    }

    //Picks up a collectible
    public void TriggerPickup()
    {
        playerSFXSource.PlayOneShot(pickUpSFX);

        holdingCollectible.SetActive(true);
        isHoldingItem = true;
        // This is not clamped here. The safe-zone branch of UpdatePlayerHealth caps it later.
        currentPlayerHealth += 5f;
    }

    //Spawn next pick up wave
    private void SpawnPickUpWave()
    {
        playerSFXSource.PlayOneShot(newWaveSFX);

        //Random pick up wave
        int randomWave = Random.Range(0, pickupSpawnWaves.Length);

        //Sets the instantiated wave for reference
        currentWave = Instantiate(pickupSpawnWaves[randomWave], pickupSpawnWaves[randomWave].transform.position, Quaternion.identity);
        isWaveSpawned = true;

        //Connects wave with the game world object
        currentWave.GetComponent<WaveScript>().gameWorld = this.gameObject;

        //Gets an array of collectibles in the wave
        PickUpScript[] pickupScripts = currentWave.GetComponentsInChildren<PickUpScript>();

        //For each collectible
        foreach(PickUpScript collectible in pickupScripts)
        {
            //Connect each collectible with the game world
            collectible.gameWorld = this.gameObject;
        }
    }

    //Counts life timer
    private void CountLifeTimer()
    {
        //Adds 1 second per second
        lifeTimer += Time.deltaTime;
    }

    //Updates player's health
    private void UpdatePlayerHealth()
    {
        //If player is not safe
        if (isPlayerSafe == false)
        {
            //If player is not in the dark void
            if (isPlayerInVoid == false)
            {
                // With the defaults, health drops 10 per second outside and 20 per second in the
                // void. From 100 health that is 10 s or 5 s to death.
                currentPlayerHealth -= currentPlayerOutsideDamage * Time.deltaTime;
            }

            //If player is in the void
            if (isPlayerInVoid == true)
            {
                currentPlayerHealth -= (currentPlayerOutsideDamage * 2) * Time.deltaTime;
            }


            // The camera zooms out at 2 units per second up to 8 while unsafe, and back in to 5
            // while safe. 5 to 8 takes 1.5 s.
            if (mainCamera.GetComponent<Camera>().orthographicSize < 8)
            {
                //Camera effect while being dark
                mainCamera.GetComponent<Camera>().orthographicSize += 2f * Time.deltaTime;
            }
            else
            {
                mainCamera.GetComponent<Camera>().orthographicSize = 8f;
            }

            
        }

        //If player is safe: regain health
        if (isPlayerSafe == true)
        {
            if (mainCamera.GetComponent<Camera>().orthographicSize > 5)
            {
                //Camera effect while being bright
                mainCamera.GetComponent<Camera>().orthographicSize -= 2f * Time.deltaTime;
            }
            else
            {
                mainCamera.GetComponent<Camera>().orthographicSize = 5f;
            }

            //When player is not full health
            if (currentPlayerHealth < maxPlayerHealth)
            {
                currentPlayerHealth += currentPlayerRegen * Time.deltaTime;
            }
            else
            {
                currentPlayerHealth = maxPlayerHealth;
            }
        }

        //Reduce max health over time
        maxPlayerHealth -= 3 * Time.deltaTime;

        //Constant of darkness effect
        currentDarknessTranspo = 1f - (currentPlayerHealth / storedMaxHealth);
        darknessImage.color = new Color(1f, 1f, 1f, currentDarknessTranspo); //Visual of player's health
        blacknessImage.color = new Color(0f, 0f, 0f, currentDarknessTranspo/1.5f); //Visual of the void

        //When player dies
        if (currentPlayerHealth <= 0)
        {
            playerSFXSource.PlayOneShot(deathSFX);

            //Change game state
            currentGameState = gameState.DEATH;

            //Disable player control
            player.GetComponent<PlayerControl>().enabled = false;
            player.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);

            //Enable Canvas
            deathCanvas.SetActive(true);

            //Player death animation
            player.GetComponent<Animator>().SetTrigger("PlayerDeath");

            //Disable held collectible
            holdingCollectible.SetActive(false);

            //Display player's life timer
            if (lifeTimer > highestLife)
            {
                highestLife = lifeTimer;
            }

            // Seconds are truncated and not zero-padded. 125.7 s shows as "2:5".
            float minutes = Mathf.Floor(lifeTimer / 60f);
            float seconds = lifeTimer % 60f;

            float highestMinutes = Mathf.Floor(highestLife / 60f);
            float highestSeconds = highestLife % 60f;

            lifeTxt.text = "You Lasted: " +
                minutes+ ":" +(int)seconds +
                "\n\nHigh Score: " +
                highestMinutes + ":" + (int)highestSeconds;
        }

    }

    //Debug mode function
    private void OnGUI()
    {
        // Space toggles this overlay in any state.
        if (isDebugOn)
        {
            //Max health
            GUI.Box(new Rect(10, 50, 200, 40), "Max Health:\n" + (int)maxPlayerHealth);

            //Current health
            GUI.Box(new Rect(10, 90, 200, 40), "Current Health:\n" + (int)currentPlayerHealth);

            //Life timer
            GUI.Box(new Rect(10, 130, 200, 40), "Life Timer:\n" + (int)lifeTimer);

            //Game state
            if (currentGameState == gameState.DEATH)
            {
                GUI.Box(new Rect(400, 300, 200, 40), "YOU ARE DEAD.\nPRESS R TO TRY AGAIN.");
            }

            if(currentGameState == gameState.START)
            {
                GUI.Box(new Rect(400, 300, 200, 40), "PRESS R TO START GAME.");
            }
        }
    }
}
