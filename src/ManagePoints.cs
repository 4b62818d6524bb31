/*
 * Shows the number of fallen pins as "N quilles" text. Each OnQuilleGone adds one. OnResetTour
 * only sets a flag, so the count drops back to zero when the next pin falls, and the old number
 * stays on screen until then.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManagePoints : MonoBehaviour
{

    private int points;
    private bool resetTour = false;

    public Text textObj;

    // Use this for initialization
    void Start()
    {
        if (textObj == null)
        {
            textObj = GetComponent<Text>();
        }
        textObj.text = "0 quilles";
    }

    private void OnEnable()
    {
        BowlingQuille.OnQuilleGone += ManageQuilleGone;
        BowlingCleaner.OnResetTour += ManageResetTour;
    }
    private void OnDisable()
    {
        BowlingQuille.OnQuilleGone -= ManageQuilleGone;
        BowlingCleaner.OnResetTour -= ManageResetTour;
    }

    void ManageQuilleGone()
    {
        if (resetTour)
        {
            points = 0;
            resetTour = false;
        }
        points += 1;
        textObj.text = points + " quilles";
    }

    void ManageResetTour()
    {
        resetTour = true;
    }

}
