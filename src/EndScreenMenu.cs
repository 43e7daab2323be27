/*
 * Shows the end-of-round panel with both players' scores and freezes game time. The main-menu
 * button restores normal time and loads scene 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class EndScreenMenu : MonoBehaviour
{
    [SerializeField] GameObject endPanel;
    [SerializeField] Text finalScoreTextG1;
    [SerializeField] Text finalScoreTextG2;

    [SerializeField]
    GameObject mainMenuButton;

    bool playedAudio;
    void Awake()
    {
        playedAudio = false;
    }

    public void ShowEndPanel()
    {
        // The flag limits the time-up sound to one play even if ShowEndPanel is called repeatedly.
        if (!playedAudio)
        {
            AudioHandler.Instance.PlayTimeUp();
            playedAudio = true;
        }

        Time.timeScale = 0;

        endPanel.SetActive(true);

        finalScoreTextG1.text = ScoreHandler.Instance.p1Score.ToString();
        finalScoreTextG2.text = ScoreHandler.Instance.p2Score.ToString();

        // Clearing the selection before setting it gives controller navigation a focused button on
        // the panel.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(mainMenuButton);
    }
    public void BackToMainMenu()
    {
        // Time.timeScale is global and carries over into the loaded scene, so it must be restored
        // before loading.
        Time.timeScale = 1;

        SceneManager.LoadScene(0);
    }    
}
