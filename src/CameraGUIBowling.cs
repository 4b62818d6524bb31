/*
 * Raises or lowers a barrier from an on-screen button. Start snaps the barrier to the height
 * matching activeBarrieres. Each click flips the flag and restarts a timer, and Update moves the
 * barrier until timeToMove elapses or it passes the target height, where it is clamped.
 */
using UnityEngine;

public class CameraGUIBowling : MonoBehaviour
{
    public float minAltitude = -.3f;
    public float maxAltitude;

    public bool activeBarrieres;
    public GameObject barriere;
    public float timeToMove = 3;

    private Vector3 translateVect;

    private float time;

    // Use this for initialization
    void Start()
    {
        // Speed is the height span over timeToMove; with min -0.3, max 1 and 3 seconds it is about
        // 0.433 per second, applied along the barrier's local z while the limits are checked on
        // world y.
        float dist = Mathf.Abs((maxAltitude - minAltitude) / timeToMove);
        translateVect = new Vector3(0, 0, dist);

        Vector3 vect = barriere.transform.position;
        if (activeBarrieres)
        {
            vect.y = maxAltitude;
        }
        else
        {
            vect.y = minAltitude;
        }

        barriere.transform.position = vect;
        // Starting the timer at timeToMove keeps Update idle until the first click.
        time = timeToMove;
    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(10, Screen.height - 60, 200, 50), "Active/Desactive Barriere"))
        {
            activeBarrieres = !activeBarrieres;
            time = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (time < timeToMove)
        {
            time += Time.deltaTime;
            int sign = 1;
            if (!activeBarrieres)
            {
                sign = -1;
            }
            barriere.transform.Translate(sign * translateVect * Time.deltaTime);

            Vector3 vect = barriere.transform.position;
            // Clamping also ends the timer, so movement stops at the limit rather than running out
            // the full time.
            if (vect.y < minAltitude && !activeBarrieres)
            {
                vect.y = minAltitude;
                barriere.transform.position = vect;
                time = timeToMove;
            }
            else if (vect.y > maxAltitude && activeBarrieres)
            {
                vect.y = maxAltitude;
                barriere.transform.position = vect;
                time = timeToMove;
            }
        }
    }
}
