using UnityEngine;
using UnityEngine.UI;

public class UpdateCoinText : MonoBehaviour
{
    private Text text;

    void Awake()
    {
        this.text = this.GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        // Rewritten every frame, and needs GameManager.Instance to exist before the first Update.
        this.text.text = $"{GameManager.Instance.coins}";
    }
}
