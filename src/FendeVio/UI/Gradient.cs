/*
 * Tints a UI graphic's mesh with a vertical gradient. ModifyMesh takes the triangle vertex stream,
 * and ModifyVertices finds the lowest and highest vertex and colours each vertex by its height
 * between them. The mesh is then rebuilt from the edited list, so bottomColor lands on the lowest
 * vertex and topColor on the highest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FendeVio.UI
{
	[AddComponentMenu("UI/Effects/Gradient")]
	public class Gradient : BaseMeshEffect
	{
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!base.IsActive())
			{
				return;
			}
			List<UIVertex> vertexList = new List<UIVertex>();
			vh.GetUIVertexStream(vertexList);
			this.ModifyVertices(vertexList);
			// Clearing comes first so the recoloured triangles replace the old ones instead of
			// being added on top of them.
			vh.Clear();
			vh.AddUIVertexTriangleStream(vertexList);
		}

		public void ModifyVertices(List<UIVertex> vertexList)
		{
			int count = vertexList.Count;
			if (count == 0)
			{
				return;
			}
			float minY = vertexList[0].position.y;
			float maxY = vertexList[0].position.y;
			for (int i = 1; i < count; i++)
			{
				UIVertex value = vertexList[i];
				float y = value.position.y;
				if (y > maxY)
				{
					maxY = y;
				}
				else if (y < minY)
				{
					minY = y;
				}
			}
			float height = maxY - minY;
			for (int j = 0; j < count; j++)
			{
				UIVertex value = vertexList[j];
				// Example: minY 0, maxY 100 and a vertex at y 25 give t 0.25, a quarter of the way
				// from bottomColor to topColor.
				value.color = Color32.Lerp(this.bottomColor, this.topColor, (value.position.y - minY) / height);
				vertexList[j] = value;
			}
		}

		[SerializeField]
		public Color32 topColor = Color.white;

		[SerializeField]
		public Color32 bottomColor = Color.black;
	}
}
