/*
 * Tints UI graphics with a vertical two-colour gradient. ModifyMesh takes the triangle vertex
 * stream from the VertexHelper, recolours it in place through ModifyVertices, and then replaces
 * the mesh with that stream.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio.Lib.UI
{
	[AddComponentMenu ("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect
	{
		[SerializeField]
		public Color32 topColor = Color.white;
		[SerializeField]
		public Color32 bottomColor = Color.black;

		public override void ModifyMesh (VertexHelper vh)
		{
			if (!IsActive ())    {
				return;
			}			
			List<UIVertex> vertexList = new List<UIVertex> ();
			vh.GetUIVertexStream (vertexList);

			ModifyVertices (vertexList);

			vh.Clear ();
			vh.AddUIVertexTriangleStream (vertexList);
		}
		public void ModifyVertices( List<UIVertex> vertexList )
		{
			int count = vertexList.Count;
			if (count == 0) {
				return;
			}
			// Both bounds start at the first vertex, so the scan can begin at index 1; else-if is
			// enough because a y above topY can never also be below bottomY.
			float bottomY = vertexList[0].position.y;
			float topY = vertexList[0].position.y;
			for (int i = 1; i < count; i++)    {
				var y = vertexList[i].position.y;
				if (y > topY) {
					topY = y;
				} else if (y < bottomY) {
					bottomY = y;
				}
			}
			float uiElementHeight = topY - bottomY;
			for (int i = 0; i < count; i++)    {                    
				var uiVertex = vertexList[i];					
				// The fraction is 0 at the lowest vertex and 1 at the highest; for example, with
				// bottomY 0, topY 100 and y 25, the colour is a quarter of the way toward
				// topColor.
				uiVertex.color = Color32.Lerp( bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight );
				vertexList[i] = uiVertex;
			}
		}
	}
}
