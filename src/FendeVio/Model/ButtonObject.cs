/*
 * Pairs a button's id and its three description texts with a GameObject.
 */
using UnityEngine;

namespace FendeVio.Model
{
	public class ButtonObject
	{
		public string id;
		public string desc;
		public string descDisabled;
		public string descCompleted;
		public GameObject gameObject;
	}
}
