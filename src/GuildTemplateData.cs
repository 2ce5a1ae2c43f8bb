/*
 * Unity MonoBehaviour whose Start and Update methods are empty.
 */
using UnityEngine;

public class GuildTemplateData: MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
