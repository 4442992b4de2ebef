/*
 * Like Coin, but a Ball entering the trigger adds one saved gem.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{
    public AudioManager audioManager;

    public void OnTriggerEnter(Collider other)
    {
        if (other.name == "Ball") {
            this.audioManager.Play("coin_pickup");
            Destroy(this.transform.parent.gameObject);
            GameManager.Instance.AddGems(1);
        }
    }
}
