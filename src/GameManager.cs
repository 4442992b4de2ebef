/*
 * Keeps one GameManager across scene loads. It holds the chosen ball prefab, the saved coin and
 * gem counts and the list of level scenes, and it offers scene changes and the editor check used
 * to choose mouse or touch input. A second instance destroys its own component in Awake and stops
 * there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public Transform DEFAULT_BALL_PREFAB;
    public Transform playerBallPrefab;
    public GameType gameType;

    public List<string> levels = new List<string>();

    public int coins;
    public int gems;

    public void Awake()
    {
        if (Instance == null)
        {
            GameManager.Instance = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(this);
            return;
        }

        // Uses the default ball until a selection screen sets another prefab.
        if (this.playerBallPrefab == null)
        {
            this.playerBallPrefab = this.DEFAULT_BALL_PREFAB;
        }

        this.coins = PlayerPrefs.GetInt("coins", 0);
        this.gems = PlayerPrefs.GetInt("gems", 0);

        var nLevels = SceneManager.sceneCountInBuildSettings;
        Debug.Log("Scene count is:" + nLevels);
        // Collects every build scene whose file name contains Level; LoadRandomLevel picks among
        // these.
        for (int i = 0; i < nLevels; i++)
        {
            var sceneName = Path.GetFileNameWithoutExtension(SceneUtility.GetScenePathByBuildIndex(i));
            if (sceneName.Contains("Level"))
            {
                levels.Add(sceneName);
            }
        }
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            ExitToMenu();
        }
    }

    public void LoadRandomLevel()
    {
        // The integer Range excludes its upper bound, so any index can come up; the list needs at
        // least one entry.
        var rand = UnityEngine.Random.Range(0, levels.Count);
        SceneManager.LoadScene(levels[rand]);
    }

    public static void ExitToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public static void ChooseBallMenu()
    {
        SceneManager.LoadScene("ChooseBallMenu");
    }

    public static bool IsEditor() {
        return (
            Application.platform == RuntimePlatform.OSXEditor ||
            Application.platform == RuntimePlatform.WindowsEditor ||
            Application.platform == RuntimePlatform.LinuxEditor
        );
    }

    public void AddCoins(int numCoins) {
        this.coins += numCoins;
        // Saved on each change, so the count survives restarts.
        PlayerPrefs.SetInt("coins", this.coins);
    }

    public void AddGems(int numGems) {
        this.gems += numGems;
        PlayerPrefs.SetInt("gems", this.gems);
    }

    public enum GameType {
        SINGLE_PLAYER, // classical golf
        LUCKY_SHOT, // one shot
    }
}
