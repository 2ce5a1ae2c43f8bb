/*
 * Declares a MonoBehaviour component that has no fields or methods.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class TutorialSettingUI : MonoBehaviour
{
}
