/*
 * Gives every particle renderer on this object and its children one sorting layer name and order,
 * applied once in Awake. ExecuteInEditMode makes this also run in the editor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

//check this script to enable custom orderInLayer & SortingLayer

[ExecuteInEditMode]
public class VFXSorter : MonoBehaviour
{
    /// <summary>
    /// Filled only in Awake, so fields changed later take effect only the next time Awake runs.
    /// </summary>
    private readonly List<Renderer> _allRenderers = new List<Renderer>();

    public int sortingOrder;
    public string sortingLayer = "Default";
    void Awake()
    {
        GetAllRenderers();
        SetRenderingLayerProperties();
    }

    void SetRenderingLayerProperties()
    {
        foreach (var item in _allRenderers)
        {
            item.sortingLayerName = sortingLayer;
            item.sortingOrder = sortingOrder;          
        }
    }

    void GetAllRenderers(){
        ParticleSystem parentPS = GetComponent<ParticleSystem>();
        // GetComponentsInChildren also returns this object's own ParticleSystem, so its renderer
        // ends up in the list twice; setting it twice gives the same result.
        ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();

        if (parentPS != null){
            _allRenderers.Add(this.gameObject.GetComponent<Renderer>());
        }

        foreach (ParticleSystem psRenderer in ps){
             _allRenderers.Add(psRenderer.GetComponent<Renderer>());
        }
    }


}
