/*
 * Batches static geometry: combine walks all MeshRenderers, gathers the meshes of enabled, static
 * ones with a mesh into groups by shared material along with their world matrices, turns each
 * taken renderer off, then builds one new object per group holding the merged mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class CombineStatic : MonoBehaviour {
	private const int maxVertices = 65535;

	/// <summary>
	/// Merges the enabled static meshes into one mesh per material (a new one past 65,535
	/// vertices) and turns the merged renderers off.
	/// </summary>
	public void combine() {
		var groups = new List<CombineInstanceAndMaterial>();
		foreach (MeshRenderer renderer in FindObjectsOfType<MeshRenderer>()) {
			MeshFilter filter = renderer.GetComponent<MeshFilter>();
			if (!renderer.gameObject.isStatic || !renderer.enabled || filter == null || filter.sharedMesh == null) {
				continue;
			}
			Mesh mesh = filter.sharedMesh;
			// Only a material's last group is searched, so once adding a mesh would pass the limit
			// a new group starts; e.g. 60,000 vertices plus a 10,000-vertex mesh opens a second
			// group.
			int i = groups.FindLastIndex(g => g.material == renderer.sharedMaterial);
			if (i < 0 || groups[i].vertexCount + mesh.vertexCount > maxVertices) {
				groups.Add(new CombineInstanceAndMaterial { combineInstance = new List<CombineInstance>(), material = renderer.sharedMaterial });
				i = groups.Count - 1;
			}
			CombineInstanceAndMaterial group = groups[i];
			// Each mesh's world matrix is baked into the merged mesh, so the combined object needs
			// no transform of its own and stays at the origin.
			group.combineInstance.Add(new CombineInstance { mesh = mesh, transform = renderer.transform.localToWorldMatrix });
			group.vertexCount += mesh.vertexCount;
			groups[i] = group;
			renderer.enabled = false;
		}
		foreach (CombineInstanceAndMaterial group in groups) {
			var combined = new GameObject("Combined " + group.material.name, typeof(MeshFilter), typeof(MeshRenderer));
			combined.GetComponent<MeshFilter>().sharedMesh = new Mesh();
			combined.GetComponent<MeshFilter>().sharedMesh.CombineMeshes(group.combineInstance.ToArray());
			combined.GetComponent<MeshRenderer>().sharedMaterial = group.material;
		}
	}
}
