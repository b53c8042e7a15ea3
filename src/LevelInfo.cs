using UnityEngine;

/// <summary>
/// Counts the living enemies and brings the waves in order; clearing the final wave ends the game.
/// </summary>
public class LevelInfo : MonoBehaviour
{
    [SerializeField]
    GameObject[] waves;
    [SerializeField]
    GameObject finalWave;
    int waveIndex;
    int enemyCount;
    bool inFinalWave;

    void Start()
    {
        GameManager.Instance.SetLevelInfoAndStart(this);
    }

    public void AddEnemy()
    {
        enemyCount++;
    }

    public void KillOneEnemy()
    {
        enemyCount--;
        if (enemyCount == 0)
        {
            if (inFinalWave)
            {
                GameManager.Instance.TransToOverState();
            }
            else
            {
                CreateNewWave();
            }
        }
    }

    public void CreateNewWave()
    {
        // After the last wave the waves start again from the first.
        Instantiate(waves[waveIndex]);
        waveIndex = (waveIndex + 1) % waves.Length;
    }

    public void ToFinalWave()
    {
        inFinalWave = true;
        Instantiate(finalWave);
    }
}
