/*
 * Draws a 200 by 100 Start button on every OnGUI pass; clicking it loads BaseScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Havana
{
	public class DemoMenu : MonoBehaviour {
		void OnGUI()
		{
			DrawButton();
		}
		// Use this for initialization
		void Start () {

		}

		// Update is called once per frame
		void Update () {

		}

		void DrawButton()
		{
			float width = 200.0f;
			float height = 100.0f;
			// The button is centered horizontally and sits 100 pixels below center. On a 1920x1080
			// screen, x = 860 and y = 490 + 100 = 590.
			bool bTest = GUI.Button(new Rect((Screen.width - width) * 0.5f, (Screen.height - height) * 0.5f + 100.0f, width, height), "Start");
			if (bTest)
				SceneManager.LoadScene("BaseScene");
		}
	}

}
