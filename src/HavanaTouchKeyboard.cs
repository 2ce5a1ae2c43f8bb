using UnityEngine;
using System;

/// <summary>
/// Opens the device keyboard once and passes the text to a callback when input is done.
/// </summary>
public class HavanaTouchKeyboard : MonoBehaviour                                                                            // 하바나 터치 키보드
{
    TouchScreenKeyboard m_Keyboard;
    Action<string> m_OnFinishInput;
    bool isExternalTouch = false; // 진행중일 때 다른 터치 입력이 들어오면 true
    bool isWaiting = false;

    public void ShowInputField(Action<string> onFinishInputCB = null)                                                       // 인풋 필드 보여짐
    {
        // Resets the flags even when a keyboard is already open; the open keyboard's text then
        // goes to the latest caller.
        InitSettings();

        m_OnFinishInput = onFinishInputCB;

        if (m_Keyboard != null)
            return;

        // TouchScreenKeyboard 인스턴스 생성
        m_Keyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default, false, true, false);
    }

    void InitSettings()
    {
        m_OnFinishInput = null;
        isExternalTouch = false;
        isWaiting = false;
    }

    void InitKeyboard()
    {
        // Hides the keyboard before the reference is dropped, so a new Open can follow.
        m_Keyboard.active = false;
        m_Keyboard = null;
    }

    void Update()
    {
        if (m_Keyboard != null)
        {
            // 뒤로가기를 누를 때 (enter키 입력은 done으로 처리 됨)
            if (m_Keyboard.wasCanceled == true)
            {
                InitSettings();
                InitKeyboard();
            }
            // 최종적으로 보여진 문자열을 저장
            else if (m_Keyboard.done == true && isWaiting == false)
            {
                string resultStr = m_Keyboard.text;

                if (m_OnFinishInput != null)
                    m_OnFinishInput(resultStr);

                InitSettings();
                InitKeyboard();
            }
        }
    }
}
