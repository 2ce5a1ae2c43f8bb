/*
 * A plain class with two public parameterless methods, Run and DisableNavUI.
 */
using UnityEngine;

namespace Havana
{
	public class DisableSystemUI
	{
		public void Run() {
		}

		public void DisableNavUI()
		{
		}
	}
}
