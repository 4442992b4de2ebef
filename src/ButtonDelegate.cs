/*
 * UI button handlers: each plays the click sound, then hands off to GameManager or to the
 * BallControl on the object tagged Ball.
 */
using UnityEngine;

public class ButtonDelegate : MonoBehaviour
{
    public AudioManager audioManager;
    
    public void ExitToMenu()
    {
        this.audioManager.Play("button_click");
        GameManager.ExitToMenu();
    }

    public void ResetBall()
    {
        this.audioManager.Play("button_click");
        // Looks the ball up on each press, so it needs one object tagged Ball that has a
        // BallControl.
        GameObject.FindGameObjectWithTag("Ball").GetComponent<BallControl>().ResetBall();
    }

    public void LoadRandomLevel()
    {
        this.audioManager.Play("button_click");
        GameManager.Instance.LoadRandomLevel();
    }

    public void ExitApplication()
    {
        this.audioManager.Play("button_click");
        Application.Quit();
    }

    public void ChooseBallMenu()
    {
        this.audioManager.Play("button_click");
        GameManager.ChooseBallMenu();
    }

    public void StartReplay()
    {
        this.audioManager.Play("button_click");
        GameObject.FindGameObjectWithTag("Ball").GetComponent<BallControl>().StartReplay();
    }
}
