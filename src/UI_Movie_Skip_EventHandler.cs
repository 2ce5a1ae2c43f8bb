/*
 * Shows the skip control on Start and forwards skip presses to the assigned callback, if there is
 * one.
 */
using UnityEngine;

public class UI_Movie_Skip_EventHandler : MonoBehaviour
{
  public System.Action m_SkipMovie = null;
  public GameObject m_SkipObject = null;
  
  void Awake()
  {
  }

	void Start()
	{
    m_SkipObject.SetActive(true);
  }

  public void SkipMovie()
  {
    if(m_SkipMovie != null)
    {
      m_SkipMovie();
    }
    else
    {
      
    }
  }
}
