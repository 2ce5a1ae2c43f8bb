/*
 * Inspector values only: an on/off flag, width and height offsets limited to 0 to 100, and a
 * centre point rate limited to 0 to 1.
 */
using System;
using UnityEngine;

public class SmartCameraController : MonoBehaviour
{
	[SerializeField] public bool m_bUse = false;
	[Range( 0, 100 )][SerializeField] public float m_WidthOffset = 2.0f;
	[Range( 0, 100 )][SerializeField] public float m_HeightOffset = 2.0f;

	[Range( 0, 1 )][SerializeField] public float m_fCenterPointRate = 0.3f;
}
