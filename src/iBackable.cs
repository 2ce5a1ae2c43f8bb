using UnityEngine;

/// <summary>
/// UI stack에 쌓이는 UI는 이 스크립트를 가지고 있어야 한다
/// </summary>
public abstract class iBackable : MonoBehaviour {
    // stack에 쌓일 UI인지를 식별할 변수
    [SerializeField] bool m_IsBackable;

    /// <summary>
    /// Identifies whether this UI is pushed on the UI stack.
    /// </summary>
    public bool BACKABLE { get { return m_IsBackable; } }

    // 뒤로가기가 실행되면 어떻게 뒤로갈지 구현해야 함
    public abstract void OnClick_Close();
}
