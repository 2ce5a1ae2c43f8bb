/*
 * Adds a loader at start, waits for its initialization with the manager, then sets the user id and
 * loads an announcement onto the named object.
 */
using System.Collections;
using UnityEngine;

public class AnnouncementLoaderScript : MonoBehaviour
{

    public FendeVio.FendeVioManager fendevio;
    public string buttonName = "Banner";
    IEnumerator Start()
    {
        FendeVio.FendeVioLoader loader = gameObject.AddComponent<FendeVio.FendeVioLoader>();
        // The announcement is loaded only after this coroutine finishes.
        yield return StartCoroutine(loader.Initialize(fendevio));
        fendevio.userId = "pleaseFill";
        loader.LoadAnnouncement(fendevio, GameObject.Find(buttonName));
    }
}
