/*
 * Steps through the tutorial prefabs in spawnAbles by index difficulty, moved forward by Return or
 * the button and back by prebiousLevel. It shows an instruction and a button label for indices 0
 * to 5. Advancing past the list first sets complete; advancing again loads the Default scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// TutorialClickDrag reads this once as each piece starts, so it decides which drag controls a
    /// newly spawned piece allows.
    /// </summary>
    public int difficulty;
    public List<GameObject> spawnAbles;
    public TMP_Text tutorialText;
    public TMP_Text buttonText;
    private GameObject currentPuzzle;
    private bool complete;

    // Start is called before the first frame update
    void Start()
    {
        tutorialText.text = "Press A and D to rotate the camera around the centre stage";
        NextLevel(0, true);
    }

    // Update is called once per frame
    void Update()
    {
       
    }

    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            nextLevelButton();
        }
    }
    public void NextLevel(int level, bool reset)
    {
        //loads next level
        if (level >= spawnAbles.Count && reset == false)
        {
            if (complete)
            {
                SceneManager.LoadScene("Default");
            }
            else
            {
                complete = true;
            }
        }
        else
        {
            DestroyImmediate(currentPuzzle);
            currentPuzzle = Instantiate(spawnAbles[level]);


            // Level 5 recurses with 7: when spawnAbles has seven or fewer entries that call only
            // sets complete, so a later advance past the list loads Default; otherwise it replaces
            // the prefab with index 7. The outer switch still shows the level 5 text.
            if (level == 5)
            {
                NextLevel(7, false);
            }
        }

        // The switch also runs after the past-the-end branch; levels above 5 leave the texts
        // unchanged.
        switch (level)
        {
            case 0:
                {
                    buttonText.text = "Next Stage";
                    tutorialText.text = "Press A and D to rotate the camera around the centre stage";
                    break;
                }
            case 1:
                {
                    buttonText.text = "Next Stage";
                    tutorialText.text = "Click and drag objects to move them around";
                    break;
                }
            case 2:
                {
                    buttonText.text = "Next Stage";
                    tutorialText.text = "While dragging, hold shift or right mouse to rotate the object";
                    break;
                }
            case 3:
                {
                    buttonText.text = "Next Stage";
                    tutorialText.text = "While dragging, use Ctrl to change the object's distance from the camera.";
                    break;
                }
            case 4:
                {
                    buttonText.text = "Next Stage";
                    tutorialText.text = "This can also be done with the scroll wheel.";
                    break;
                }
            case 5:
                {
                    buttonText.text = "Start";
                    tutorialText.text = "Now try them all at once";
                    break;
                }
        }

    }

    public void nextLevelButton()
    {
        difficulty++;
        NextLevel(difficulty, false);
    }

    public void prebiousLevel()
    {
        // Stops at 0; within range this just respawns the earlier prefab.
        if (difficulty>0)
        {
            difficulty--;
        }
        NextLevel(difficulty, false);
    }

    public void goToMenu()
    {
        SceneManager.LoadScene("Menu");
    }
}
