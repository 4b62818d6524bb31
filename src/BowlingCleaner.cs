/*
 * Drives the pin-setter as an eight-state machine advanced each frame in Update. A thrown-ball
 * event starts a cycle only from REST. After a wait the rig descends, its trigger records the pins
 * it touches, and those pins are parented to it and lifted while the cleaner moves. At the top it
 * either keeps those pins or, when none were picked up or numTour is 1, raises OnResetTour and
 * rebuilds the whole rack from stored poses. It then descends again to set the pins down and
 * returns to REST, flipping numTour between 0 and 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BowlingCleaner : MonoBehaviour
{

    /// <summary>
    /// States follow one cycle in order: wait then lower, pause, lift pins, pause at the top, lower
    /// again, pause, then lift back to REST.
    /// </summary>
    enum State
    {
        REST,
        GO_DOWN1,
        PAUSE_DOWN1,
        GO_UP1,
        PAUSE_UP,
        GO_DOWN2,
        PAUSE_DOWN2,
        GO_UP2
    }

    public delegate void ResetTourAction();

    public static event ResetTourAction OnResetTour;

    public float altitudeMax = 1.4f;
    public float altitudeMin = 0.77f;
    public float speed = 2;
    public float pauseTime = 1;

    public GameObject cleaner;
    /// <summary>
    /// Cleaner travel per second along its local x, equal to the height span; at the defaults |1.4
    /// - 0.77| = 0.63, doubled in Update to 1.26.
    /// </summary>
    private Vector3 vectorTranslateCleaner;
    public GameObject parentsQuilles;

    /// <summary>
    /// Pins carried by the rig in the current cycle, filled by the trigger during GO_DOWN1 or with
    /// the whole rack at the top pause.
    /// </summary>
    List<Transform> QuillesToMoveList = new List<Transform>();
    private BowlingQuille[] QuillesList;

    /// <summary>
    /// Rack poses captured in Start, index-aligned with QuillesList and used only when the rack is
    /// rebuilt.
    /// </summary>
    private List<Vector3> QuillesPosInit;
    private List<Quaternion> QuillesRotInit;

    /// <summary>
    /// Flips 0/1 after each finished cycle; while it is 1, the top pause always rebuilds the full
    /// rack.
    /// </summary>
    private int numTour = 0;

    private float timePaused = 0;

    State etat = State.REST;

    // Use this for initialization
    void Start()
    {
        vectorTranslateCleaner = new Vector3(Mathf.Abs(altitudeMax - altitudeMin), 0, 0);
        QuillesList = parentsQuilles.GetComponentsInChildren<BowlingQuille>();
        QuillesPosInit = new List<Vector3>();
        QuillesRotInit = new List<Quaternion>();

        for (int i = 0; i < QuillesList.Length; i++)
        {
            Vector3 vectRecup = QuillesList[i].transform.position;
            // Stored height is taken relative to the rig's height at Start: the pin's distance
            // from altitudeMin is subtracted from it, e.g. rig at 1.4 and pin at 0.9 give 1.4 -
            // |0.77 - 0.9| = 1.27.
            vectRecup.y = this.transform.position.y - Mathf.Abs(altitudeMin - vectRecup.y);
            QuillesPosInit.Add(vectRecup);
            QuillesRotInit.Add(QuillesList[i].transform.rotation);
        }
    }

    private void OnEnable()
    {
        BowlingBoule.BowlingBouleThrown += ManageBowlingTour;
    }
    private void OnDisable()
    {
        BowlingBoule.BowlingBouleThrown -= ManageBowlingTour;
    }

    void ManageBowlingTour()
    {
        // Throws arriving mid-cycle are ignored; resetting the timer makes GO_DOWN1 wait pauseTime
        // before moving.
        if (etat == State.REST)
        {
            timePaused = 0;
            etat = State.GO_DOWN1;
            QuillesToMoveList = new List<Transform>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // For pauseTime seconds after a throw the rig stays still before its first descent.
        if (etat == State.GO_DOWN1 && timePaused < pauseTime)
        {
            timePaused += Time.deltaTime;
            return;
        }

        if (etat == State.GO_DOWN1 || etat == State.GO_DOWN2)
        {
            // Both descents lower the rig at speed units per second and clamp at altitudeMin,
            // which switches to the matching pause state with the timer reset.
            Vector3 pos = this.transform.position - (Vector3.up * speed * Time.deltaTime);
            if (pos.y < altitudeMin)
            {
                pos.y = altitudeMin;
                if (etat == State.GO_DOWN1)
                {
                    timePaused = 0;
                    etat = State.PAUSE_DOWN1;
                }
                else
                {
                    timePaused = 0;
                    etat = State.PAUSE_DOWN2;
                }
            }
            // On the second descent the cleaner slides back along its local x; on the first it
            // moves down with the rig.
            if (etat == State.GO_DOWN2)
            {
                cleaner.transform.Translate(-vectorTranslateCleaner * Time.deltaTime * 2);
            }
            else
            {
                cleaner.transform.position += ((-Vector3.up) * speed * Time.deltaTime);
            }
            // The clamped position is written after the state change, so the rig lands exactly on
            // altitudeMin on that frame.
            this.transform.position = pos;

        }
        else if (etat == State.PAUSE_DOWN1 || etat == State.PAUSE_DOWN2 || etat == State.PAUSE_UP)
        {
            timePaused += Time.deltaTime;
            if (timePaused > pauseTime)
            {
                // After the bottom pause of the first descent, the recorded pins are parented to
                // the rig and made kinematic without gravity, so they rise with it.
                if (etat == State.PAUSE_DOWN1)
                {
                    for (int i = 0; i < QuillesToMoveList.Count; i++)
                    {
                        QuillesToMoveList[i].transform.SetParent(this.transform);
                        QuillesToMoveList[i].GetComponent<Rigidbody>().useGravity = false;
                        QuillesToMoveList[i].GetComponent<Rigidbody>().isKinematic = true;
                    }
                    etat = State.GO_UP1;
                }
                else if (etat == State.PAUSE_DOWN2)
                {
                    // After the bottom pause of the second descent, carried pins go back under the
                    // pin parent with physics restored, and the list is emptied.
                    etat = State.GO_UP2;
                    for (int i = 0; i < QuillesToMoveList.Count; i++)
                    {
                        QuillesToMoveList[i].transform.SetParent(parentsQuilles.transform);
                        QuillesToMoveList[i].GetComponent<Rigidbody>().useGravity = true;
                        QuillesToMoveList[i].GetComponent<Rigidbody>().isKinematic = false;
                    }
                    QuillesToMoveList = new List<Transform>();
                }
                else
                {
                    // A rebuild reactivates every pin, attaches it to the rig and restores its
                    // stored pose; otherwise the pins picked up on the way down stay on the rig
                    // and are set back down.
                    if (QuillesToMoveList.Count == 0 || numTour == 1)
                    {
                        if (OnResetTour != null)
                        {
                            OnResetTour();
                        }

                        QuillesToMoveList = new List<Transform>();
                        for (int i = 0; i < QuillesList.Length; i++)
                        {
                            QuillesToMoveList.Add(QuillesList[i].transform);
                            QuillesList[i].Active(true);
                            QuillesList[i].transform.SetParent(this.transform);

                            // Indexes match QuillesList here because the list was just recreated
                            // and filled in the same order.
                            QuillesToMoveList[i].position = QuillesPosInit[i];
                            QuillesToMoveList[i].rotation = QuillesRotInit[i];
                            QuillesToMoveList[i].GetComponent<Rigidbody>().useGravity = false;
                            QuillesToMoveList[i].GetComponent<Rigidbody>().isKinematic = true;
                        }
                    }
                    etat = State.GO_DOWN2;
                }
            }
        }
        else if (etat == State.GO_UP1 || etat == State.GO_UP2)
        {
            // Ascents mirror the descents: they clamp at altitudeMax, pause after the first
            // ascent, and end in REST with numTour flipped after the second.
            Vector3 pos = this.transform.position + (Vector3.up * speed * Time.deltaTime);
            if (pos.y > altitudeMax)
            {
                pos.y = altitudeMax;
                if (etat == State.GO_UP1)
                {
                    timePaused = 0;
                    etat = State.PAUSE_UP;
                }
                else
                {
                    etat = State.REST;
                    numTour = (numTour + 1) % 2;
                }
            }
            this.transform.position = pos;
            // The cleaner moves along its local x on the first ascent and rises with the rig on
            // the second.
            if (etat == State.GO_UP1)
            {
                cleaner.transform.Translate(vectorTranslateCleaner * Time.deltaTime * 2);
            }
            else
            {
                cleaner.transform.position += (Vector3.up * speed * Time.deltaTime);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Only during GO_DOWN1, including its initial wait, is a touching collider matched by name
        // against the rack and added to the carried list.
        if (etat == State.GO_DOWN1)
        {
            bool foundQuille = false;
            for (int i = 0; i < QuillesList.Length && !foundQuille; i++)
            {
                if (QuillesList[i].name.Equals(other.name))
                {
                    QuillesToMoveList.Add(QuillesList[i].transform);
                }
            }
        }
    }
}
