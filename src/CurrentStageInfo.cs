/*
 * Keeps the current stage in static fields shared across scenes: its position within its part and
 * its Stage record. SettingStage sets both fields. GoToNextStage moves to the next record in
 * DataManager's stage list, counting up within a part and starting again at 0 when the part
 * changes.
 */
using System;
using UnityEngine;

[Serializable]
public class CurrentStageInfo : MonoBehaviour
{
    [NonSerialized]
    public static int currentStage;

    [NonSerialized]
    public static Stage currentStageInfo;

    [NonSerialized]
    public static string currentStageText;

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    public static void SettingStage(int stage, Stage stageInfo)
    {
        currentStage = stage;
        currentStageInfo = stageInfo;
    }

    public static void GoToNextStage()
    {
        int part = currentStageInfo.Part;
        // Reads the record at list index ID + 1, so this relies on each Stage's ID matching its
        // list position and on a following entry existing; CheckLastStageInThisPart tells the
        // caller whether one does.
        currentStageInfo = DataManager.stage.stageList[currentStageInfo.ID + 1];
        if (currentStageInfo.Part == part)
        {
            currentStage++;
        }
        else
        {
            currentStage = 0;
        }
    }

    public static bool CheckLastStageInThisPart()
    {
        int part = currentStageInfo.Part;
        bool result;
        // Example: with 5 stages, a current ID of 4 gives 5 < 5, which is false, so the result is
        // true; a current ID of 2 whose next entry has the same Part gives false.
        if (currentStageInfo.ID + 1 < DataManager.stage.stageList.Count &&
            DataManager.stage.stageList[currentStageInfo.ID + 1].Part == part)
        {
            result = false;
        }
        else
        {
            result = true;
        }

        return result;
    }
}
