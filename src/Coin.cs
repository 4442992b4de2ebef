/*
 * When an object named Ball enters the trigger, plays a sound, removes the coin's parent and adds
 * one saved coin.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public AudioManager audioManager;

    public void OnTriggerEnter(Collider other)
    {
        if (other.name == "Ball") {
            this.audioManager.Play("coin_pickup");
            Destroy(this.transform.parent.gameObject);
            GameManager.Instance.AddCoins(1);
        }
    }
}
