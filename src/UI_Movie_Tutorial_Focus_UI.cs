using UnityEngine;

/* 시나리오 재생시 포커스를 잡기위한 UI */
public class UI_Movie_Tutorial_Focus_UI : MonoBehaviour
{

    void Start()
    {
    }


    void Update()
    {

    }
}
