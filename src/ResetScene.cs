using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reloads the active scene and can keep the camera rig where it was.
/// </summary>
public class ResetScene : MonoBehaviour
{


    //reset camerarig
    public bool keepPosition;
    public GameObject CameraRig;
    /// <summary>
    /// Static so the values outlive the scene reload and are read back in the next Start.
    /// </summary>
    static public Vector3 pos;
    static public Quaternion rot;
    static public bool stored;


    // Use this for initialization
    void Start()
    {
        // On the very first load nothing is stored yet, so the rig stays where the scene has it.
        if (keepPosition && CameraRig != null && stored)
        {
            CameraRig.transform.position = pos;
            CameraRig.transform.rotation = rot;
        }
    }

    public void Reset()
    {
        if (keepPosition && CameraRig != null)
        {
            pos = CameraRig.transform.position;
            rot = CameraRig.transform.rotation;
            stored = true;
        }
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
