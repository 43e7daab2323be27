using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MainMenu : MonoBehaviour
{
    public GameObject credits;
    [Header("Controller Navigation")]
    public GameObject tutorialSelected;
    [Header("Controller Navigation")]
    public GameObject creditsSelected;

    GameObject lastSelected;

    /// <summary>
    /// Selection is set at load so a controller has a focused button without touching the mouse.
    /// </summary>
    void Awake()
    {
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(tutorialSelected);
        lastSelected = tutorialSelected;
    }
    void Update()
    {
        // A mouse click on empty space clears the selection; restoring it keeps controller
        // navigation working.
        if(EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelected);
        }
    }
    public void SceneSelection(int index)
    {
        Time.timeScale = 1; //patch in case it was accidentally launched paused.
        SceneManager.LoadScene(index);
    }
    public void Credits()
    {
        credits.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(creditsSelected);
        // Remembered so the Update fallback returns focus to the panel currently shown.
        lastSelected = creditsSelected;
    }
    public void BackToMenu()
    {
        credits.SetActive(false);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(tutorialSelected);
        lastSelected = tutorialSelected;
    }
    public void Quit()
    {
        Debug.Log("Quit");
        // EditorApplication exists only in the editor assembly, so a player build quits the
        // application instead.
#if UNITY_EDITOR
        UnityEditor.EditorApplication.isPlaying = false;
#else
        Application.Quit();
#endif
    }
}
