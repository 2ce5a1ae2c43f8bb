/*
 * Adds a loader at start, waits for its initialization with the manager, then sets the user id and
 * loads an event onto the named object.
 */
using System.Collections;
using UnityEngine;

public class EventLoaderScript : MonoBehaviour
{

    public FendeVio.FendeVioManager fendevio;
    public string buttonName = "Event";
    IEnumerator Start()
    {
        FendeVio.FendeVioLoader loader = gameObject.AddComponent<FendeVio.FendeVioLoader>();
        // Waiting here means LoadEvent runs only after the loader is ready.
        yield return StartCoroutine(loader.Initialize(fendevio));
        fendevio.userId = "pleaseFill";
        loader.LoadEvent(fendevio, GameObject.Find(buttonName));
    }

}
