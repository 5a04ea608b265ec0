using UnityEngine;

public class WaveScript : MonoBehaviour
{
    //Gameworld object
    public GameObject gameWorld;

    //Number of collectibles in wave
    public int numOfCollectiblesInWave = 4;
    /// <summary>
    /// This is set from numOfCollectiblesInWave in Start and decremented by GameWorld on each
    /// drop-off.
    /// </summary>
    private int remainingCollectibles;

    public int GetRemainCollectibles()
    {
        return remainingCollectibles;
    }

    public void SetRemainCollectibles(int inRemainCollectibles)
    {
        remainingCollectibles = inRemainCollectibles;
    }

    // Start is called before the first frame update
    void Start()
    {
        remainingCollectibles = numOfCollectiblesInWave;
    }

    // Update is called once per frame
    void Update()
    {
        //Checks that there are not remaining collectibles in the wave
        if (remainingCollectibles <= 0)
        {
            gameWorld.GetComponent<GameWorld>().SetWaveSpawned(false);
        }
    }
}
