/*
 * A UI mesh effect that tints each vertex by its height, from bottomColor at the lowest vertex to
 * topColor at the highest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect {
    [SerializeField] private Color32 topColor = Color.white;
    [SerializeField] private Color32 bottomColor = Color.black;

    public override void ModifyMesh(VertexHelper vh) {
        // Nothing changes when the component is inactive or the mesh is empty.
        if (!IsActive())
            return;

        Int32 count = vh.currentVertCount;
        if (count == 0)
            return;

        List<UIVertex> vertexList = new List<UIVertex>();
        for (Int32 i = 0; i < count; i++) {
            UIVertex uiVertex = new UIVertex();
            vh.PopulateUIVertex(ref uiVertex, i);
            vertexList.Add(uiVertex);
        }

        // One pass finds the y range, and else-if is enough because both bounds start at the first
        // vertex.
        Single maxY = vertexList[0].position.y, minY = vertexList[0].position.y;
        for (Int32 i = 1; i < count; i++) {
            UIVertex vertex = vertexList[i];
            Single y = vertex.position.y;

            if (y > maxY) {
                maxY = y;
            }
            else if (y < minY) {
                minY = y;
            }
        }

        // When all vertices share one y, height is zero and every vertex takes bottomColor.
        Single height = maxY - minY;
        for (Int32 i = 0; i < count; i++) {
            UIVertex vertex = vertexList[i];
            // Vertex y is normalised into 0..1: with minY -10 and maxY 10, a vertex at 0 gets the
            // midpoint colour.
            Color32 color = Color32.Lerp(bottomColor, topColor, height > 0 ? (vertex.position.y - minY) / height : 0);
            vertex.color = color;
            vh.SetUIVertex(vertex, i);
        }
    }
}
