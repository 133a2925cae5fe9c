/*
 * Runs a list of stages, each cleared once enough kills have been reported through EnemyKilled and
 * no object tagged Enemy remains. Clearing a stage destroys its listed objects and activates its
 * stageObject. For the first stage it also activates objectToActivate and hides a set of objects
 * for ten seconds before bringing them back one by one. The kill count then resets and the next
 * stage begins, and every frame the text field shows the remaining kills, a clean-up prompt or a
 * completion message.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class StageManager : MonoBehaviour
{
    public List<Stage> stages;
    private int currentStageIndex = 0;
    /// <summary>
    /// Counts only the kills reported since the current stage began; the count is reset to 0 on
    /// each advance, so extra kills do not carry over.
    /// </summary>
    private int enemiesKilled = 0;

    public GameObject objectToActivate;
    public TMP_Text enemyCountText;

    private void Update()
    {
        HandleStage();
        UpdateEnemyCountText();
    }

    public void EnemyKilled()
    {
        enemiesKilled++;
    }

    private void HandleStage()
    {
        // Once the index passes the last stage, no further stage checks run.
        if (currentStageIndex < stages.Count)
        {
            Stage currentStage = stages[currentStageIndex];

            // Check if the conditions are met to proceed to the next stage
            if (enemiesKilled >= currentStage.enemiesToKillToAdvance && AreAllEnemiesKilled())
            {
                // Perform actions to complete the stage
                foreach (GameObject obj in currentStage.objectsToDestroyOnStageComplete)
                {
                    Destroy(obj);
                }

                if (currentStage.stageObject != null)
                {
                    currentStage.stageObject.SetActive(true);
                }

                // Handle specific behaviour for FirstStage
                if (currentStage.stageID == StageID.FirstStage)
                {
                    objectToActivate.SetActive(true);

                    StartCoroutine(TemporarilyDeactivateObjects(currentStage.objectsToDeactivateTemporarily,
                        currentStage.activationDelayBetweenObjects));
                }
                else if (currentStage.stageID == StageID.SecondStage)
                {
                }

                // At most one stage advances per frame; the next stage is checked on the following
                // Update.
                currentStageIndex++;
                enemiesKilled = 0;
            }
        }
    }

    public int CountEnemiesInScene()
    {
        // FindGameObjectsWithTag returns only active objects, so deactivated enemies are not
        // counted.
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        return enemies.Length;
    }

    public bool AreAllEnemiesKilled()
    {
        return CountEnemiesInScene() == 0;
    }

    /// <summary>
    /// This runs independently of stage progress. After the fixed 10-second wait, objects return in
    /// list order, one every activationDelay seconds: three objects with a delay of 3 reappear at
    /// 10, 13 and 16 seconds.
    /// </summary>
    private IEnumerator TemporarilyDeactivateObjects(List<GameObject> objectsToDeactivate, float activationDelay)
    {
        foreach (var obj in objectsToDeactivate)
        {
            obj.SetActive(false);
        }

        yield return new WaitForSeconds(10);

        foreach (var obj in objectsToDeactivate)
        {
            obj.SetActive(true);
            yield return new WaitForSeconds(activationDelay);
        }
    }

    private void UpdateEnemyCountText()
    {
        if (currentStageIndex < stages.Count)
        {
            // A target of 5 with 7 kills gives -2, which shows the clean-up prompt while any enemy
            // remains. HandleStage runs first in Update, so a cleared stage has already advanced
            // by the time this text is written.
            int remainingEnemies = stages[currentStageIndex].enemiesToKillToAdvance - enemiesKilled;

            if (remainingEnemies <= 0 && !AreAllEnemiesKilled())
            {
                enemyCountText.text = "Clean remaining enemies!";
            }
            else
            {
                enemyCountText.text = "Enemies Remaining: " + remainingEnemies;
            }
        }
        else
        {
            enemyCountText.text = "All stages completed!";
        }
    }

    public enum StageID 
    {
        FirstStage,
        SecondStage
    }

    /// <summary>
    /// Serializable so the stages list can be filled in the Inspector.
    /// </summary>
    [System.Serializable]
    public class Stage
    {
        public StageID stageID;

        public int enemiesToKillToAdvance;
        
        public List<GameObject> objectsToDestroyOnStageComplete;
        
        public GameObject stageObject;
        
        public List<GameObject> objectsToDeactivateTemporarily;

        public float activationDelayBetweenObjects = 3f;
    }
}
