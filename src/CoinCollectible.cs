/*
 * Keeps a coin under the object tagged "Collectible". During play it spins the coin and, the first
 * time a "Player" collider enters, adds its coinValue to the track's vehicle. Because of
 * ExecuteInEditMode, Awake also runs in the editor, where it renames and flattens the coin.
 */
using UnityEngine;

/// <summary>
/// Collectible any coins
/// </summary>
[ExecuteInEditMode]
public class CoinCollectible : MonoBehaviour
{
    
    private VehicleMovement2D vehicle;
    private bool isCollected;

    public int coinValue;
    // Use this for initialization
    void Awake ()
    {
        if (!Application.isPlaying)
        {
            this.name = "Coin" + coinValue;
            // Subtracting its own z puts the coin on z = 0, e.g. (3, 4, 5) becomes (3, 4, 0).
            this.transform.position -= new Vector3(0, 0, this.transform.position.z);
        }

        this.transform.parent = GameObject.FindGameObjectWithTag("Collectible").transform;
        isCollected = false;
    }

    // Use this for initialization
    void Start ()
    {
        if (Application.isPlaying)
        {
            vehicle = GameTrack.trackVehicle;
            GetComponent<Rigidbody2D>().AddTorque(-100);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player") && !isCollected)
        {
            vehicle.coinsCollected += coinValue;
            this.gameObject.SetActive(false);
            // The flag stops a second trigger event from adding coinValue again.
            isCollected = true;

            AudioClip sound = Resources.Load("Audio/FX/Coin") as AudioClip;
            AudioSource soundSource = GameObject.FindGameObjectWithTag("AsynchroneLogic").transform.FindChild("Sound").GetComponent<AudioSource>();
            soundSource.clip = sound;
            soundSource.Play();
        }
    }
}
