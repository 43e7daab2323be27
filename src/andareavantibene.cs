/*
 * Steps through a four-slide tutorial. Each slide method hides the current slide and its button,
 * shows the next pair, and moves the controller selection to the next slide's button. The methods
 * must run in the order A, B, C, because each one hides only the slide its predecessor showed.
 * Update restores the last selection whenever a click clears it, and tornaIndrioSemo returns to
 * scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class andareavantibene : MonoBehaviour
{
    public GameObject slide1;
    public GameObject slide2;
    public GameObject slide3;
    public GameObject slide4;
    /// <summary>
    /// button1 to button4 are shown and hidden with their slides. firstButton to fourthButton are
    /// the objects that receive selection.
    /// </summary>
    public GameObject button1;
    public GameObject button2;
    public GameObject button3;
    public GameObject button4;
    public GameObject firstButton;
    public GameObject secondButton;
    public GameObject thirdButton;
    public GameObject fourthButton;

    GameObject lastSelected;

    void Awake()
    {
        // Clearing before setting gives the first button focus at load.
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(firstButton);
        lastSelected = firstButton;
    }
    void Update()
    {
        // The stored selection is applied again whenever nothing is selected, so a mouse click off
        // the buttons does not leave a controller user without focus.
        if (EventSystem.current.currentSelectedGameObject == null)
        {
            EventSystem.current.SetSelectedGameObject(lastSelected);
        }
    }

    public void slideA()
    {
        slide1.SetActive(false);
        slide2.SetActive(true);
        button1.SetActive(false);
        button2.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(secondButton);
        // Remembered so the fallback in Update returns focus to the button of the slide now shown.
        lastSelected = secondButton;
    }
    public void slideB()
    {
        slide2.SetActive(false);
        slide3.SetActive(true);
        button2.SetActive(false);
        button3.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(thirdButton);
        lastSelected = thirdButton;
    }
    public void slideC()
    {
        slide3.SetActive(false);
        slide4.SetActive(true);
        button3.SetActive(false);
        button4.SetActive(true);
        EventSystem.current.SetSelectedGameObject(null);
        EventSystem.current.SetSelectedGameObject(fourthButton);
        lastSelected = fourthButton;
    }
    public void tornaIndrioSemo()
    {
        // Loads build index 0, the same scene the end screen returns to.
        SceneManager.LoadScene(0);
    }
}
