/*
 * Runs the scored puzzle sequence: the prefab at index difficulty is spawned, its PrefabTimer sets
 * a countdown shown on a slider, and advancing scores the pieces through every CheckDistance found
 * in the scene. A timeout or R restarts the same puzzle unscored. Advancing past the last prefab
 * shows a summary and sets complete; advancing again reloads Default.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SpawnPair : MonoBehaviour
{

    public int difficulty;
    public List<GameObject> spawnAbles;
    [SerializeField] private List<CheckDistance> checkDistances;
    [SerializeField] private float timer = 5f;
    [SerializeField] private TMP_Text nextLevel;
    [SerializeField] private TMP_Text ScoreText;
    [SerializeField] private TMP_Text timeText;
    [SerializeField] private Slider timeSlider;
    private GameObject currentPuzzle;
    private float maxDistance = 0.5f;
    private float avgDistance;
    private float currAvg;
    private int failures;
    private int currFailures;
    private int currTimeRunOuts;
    private int timeRunOuts;

    private bool complete;
    
    // Start is called before the first frame update
    private void Start()
    {
        ScoreText.text = "";
        failures = 0;
        avgDistance = 0;
        timeRunOuts = 0;
        NextLevel(0,true);
    }

    // Update is called once per frame
    private void Update()
    {
        // complete stops timeouts once the summary is up, even though the timer keeps falling.
        if (timer < 0 && !complete)
        {
            currTimeRunOuts += 1;
            timeRunOuts += 1;
            timeText.text = "You Ran Out Of Time! Speed Up! You've run out of time: " + currTimeRunOuts.ToString() + " times on This Puzzle";
            NextLevel(difficulty, true);
        }
        timer -= Time.deltaTime;
        timeSlider.value = timer;
    }

    private void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            nextLevelButton();
        }
        if (Input.GetKeyDown(KeyCode.R) && !complete)
        {
            currFailures = 0;
            NextLevel(difficulty, true);
            currFailures = 0;
        }
    }
    /// <summary>
    /// With reset true the current pieces are dropped unscored; otherwise they are scored first.
    /// Then the prefab at index level is spawned, unless an advance runs past the list.
    /// </summary>
    public void NextLevel(int level, bool reset)
    {
        
        //if reset start level from beginning
        if (reset)
        {
            currFailures = 0;
            currAvg = 0;

            checkDistances.Clear();
            checkDistances = new List<CheckDistance>();
            
        }
        else
        {
            //average all distances and calculate a score
            for (int i = 0; i < checkDistances.Count; i++)
            {
                // A piece fails when it ends 0.5 units or more from its target: 0.5 fails, 0.49
                // passes.
                if (checkDistances[i].distance >= maxDistance)
                {
                    currFailures += 1;
                }
                currAvg += checkDistances[i].distance;
            }
            currAvg = currAvg / checkDistances.Count;
            // Halving against the old value weights the latest puzzle most: starting from 0,
            // puzzle averages of 0.4 then 0.6 give 0.2 then 0.4.
            avgDistance = (avgDistance + currAvg) / 2;
            failures += currFailures;
        }
        //loads next level
        if (level >= spawnAbles.Count && reset == false)
        {
            if (complete)
            {
                SceneManager.LoadScene("Default");
            }
            else
            {
                timeSlider.transform.gameObject.SetActive(false);
                complete = true;
                nextLevel.text = "Reset Game";
                ScoreText.text = "You finished the puzzles! " +
                    "\nYour average distance was: " + avgDistance.ToString() +
                    "\nYou failed to accurately place: " + failures.ToString() + " sections." +
                    "\nAnd you failed to complete the puzzle in time: " + timeRunOuts.ToString() + " times.";
            }
            return;
        }


        
        ScoreText.text = "Average Distance: " + avgDistance.ToString() + "\nFailures: " + failures.ToString();

        // Immediate destruction removes the old pieces before the FindObjectsOfType search below,
        // so they are not collected again.
        DestroyImmediate(currentPuzzle);
        currentPuzzle = Instantiate(spawnAbles[level]);
        // Each prefab must carry a PrefabTimer; its levelTime also becomes the slider's range.
        timer = currentPuzzle.GetComponent<PrefabTimer>().levelTime;
        timeSlider.maxValue = timer;
        currFailures = 0;
        currAvg = 0;

        checkDistances.Clear();
        checkDistances = new List<CheckDistance>();

        CheckDistance[] checkDistancesList = FindObjectsOfType<CheckDistance>();
        for (int i = 0; i < checkDistancesList.Length; i++)
        {
            Debug.Log($"{i} object: {checkDistancesList[i].name}", checkDistancesList[i].gameObject);
            checkDistances.Add(checkDistancesList[i]);
        }


        // At level 3, difficulty jumps to 5 and the recursive call scores the pieces just
        // collected. It then spawns index 5, or shows the summary when the list has five or fewer
        // entries; index 4 is skipped on this path.
        if (level == 3)
        {
            difficulty = 5;
            NextLevel(5,false);
        }

    }

    /// <summary>
    /// Bound to the button and to Return; resets the per-puzzle timeout count and message after
    /// advancing.
    /// </summary>
    public void nextLevelButton()
    {
        difficulty++;
        NextLevel(difficulty, false);
        currTimeRunOuts = 0;
        timeText.text = "";
    }

    public void goToMenu()
    {
        SceneManager.LoadScene("Menu");
    }

}
