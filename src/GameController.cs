/*
 * Drives the menu and intro flow. startGame runs a coroutine that hides the start screen and shows
 * three story panels in turn for 2, 3 and 2 seconds. It then shows the map menu, moves the player
 * to its start point and enables Escape handling. After that, each Escape press alternates between
 * showMap and hideMap, with bMapMenu recording which one comes next.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public GameObject start;
    public GameObject player;
    public GameObject win;
    public GameObject lose;
    public GameObject story1;
    public GameObject story2;
    public GameObject story3;
    public GameObject mapMenu;
    public GameObject resumeMenu;
    
    /// <summary>
    /// bStart stays false until the story coroutine finishes, so Escape is ignored during the
    /// intro; bMapMenu true means the next Escape shows the map.
    /// </summary>
    private bool bStart;
    private bool bMapMenu;
    private Vector3 playerStartPossition = new Vector3(-6.0f, 2.0f, 0.0f); 

    // Start is called before the first frame update
    void Start()
    {
        bMapMenu = true;
        bStart = false;
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape)&&bStart)
        {
            if(bMapMenu)
            {
                showMap();
            }
            else
            {
                hideMap();
            }
        }
    }
    
    public void startMenu()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        win.SetActive(false);
        lose.SetActive(false);
        start.SetActive(true);
    }

    IEnumerator story()
    {
        start.SetActive(false);
        story1.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        story1.SetActive(false);
        story2.SetActive(true);
        yield return new WaitForSeconds(3.0f);
        story2.SetActive(false);
        story3.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        story3.SetActive(false);
        mapMenu.SetActive(true);
        // Vector3.Lerp clamps its factor to 1, so a factor of 100 puts the player exactly on the
        // start position.
        player.transform.position = Vector3.Lerp(player.transform.position, playerStartPossition, 100.0f);
        bStart = true;
    }

    public void startGame()
    {
        StartCoroutine(story());
    }

    public void showMap()
    {
        // Flips bMapMenu so the next Escape calls hideMap, which flips it back.
        bMapMenu = bMapMenu? false: true;
        mapMenu.SetActive(false);
        resumeMenu.SetActive(true);
        story2.SetActive(true);
    }

    public void hideMap()
    {
        bMapMenu = bMapMenu? false: true;
        resumeMenu.SetActive(false);
        mapMenu.SetActive(true);
        story2.SetActive(false);
    }

    public void exitGame()
    {
        Debug.Log("me salgo");
        Application.Quit();
    }
}
