/*
 * Pauses the game on Escape or joystick button 7 by showing the pause panel and selecting its
 * resume button for controller use. DisablePauseMenu restores time and hides the panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] GameObject pausePanel;
    [SerializeField] GameObject resumeButton;

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton7))
        {
            EnablePauseMenu();
        }
    }
    public void EnablePauseMenu()
    {
        pausePanel.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(resumeButton);
        // The key check still runs in Update while time is zero, so pressing again while paused
        // only shows the panel again.
        Time.timeScale = 0;
    }
    public void DisablePauseMenu()
    {
        Time.timeScale = 1;
        pausePanel.SetActive(false);
    }
}
