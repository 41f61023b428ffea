/*
 * Builds one skinned character by instantiating a base prefab from Resources and merging the
 * skinned meshes of every non-null part prefab into the base's SkinnedMeshRenderer. Submeshes are
 * grouped by shared material. Each group is first combined into a temporary single-submesh mesh,
 * and those meshes are then combined as separate submeshes, so submesh k of the result lines up
 * with material k. Bones are matched by name against the base hierarchy. Part instances and group
 * meshes are destroyed before the base instance is returned.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModelCombine
{
	/// <summary>
	/// パーツのスキンメッシュをベースモデルに結合する
	/// </summary>
	public static GameObject MeshCombine(List<GameObject> _partList, string base_path)
	{
		List<Material> materials = new List<Material>();
		// Base transforms found by name for each part renderer's bones, in the order found; this
		// becomes the combined renderer's bone array.
		List<Transform> bones = new List<Transform>();
		List<string> boneNames = new List<string>();
		// Parallel to materials: combineGroups[k] collects every submesh drawn with materials[k].
		List<List<CombineInstance>> combineGroups = new List<List<CombineInstance>>();

		GameObject basePrefab = Resources.Load(base_path) as GameObject;
		GameObject baseObject = Object.Instantiate(basePrefab) as GameObject;
		Transform[] baseTransforms = baseObject.GetComponentsInChildren<Transform>();

		foreach (GameObject part in _partList)
		{
			if (part == null)
			{
				continue;
			}

			Debug.Log("-----------" + part.name + "-----------");

			// The part is instantiated so its renderers can be read, and the copy is destroyed at
			// the end of this iteration.
			GameObject partInstance = Object.Instantiate(part) as GameObject;
			SkinnedMeshRenderer[] renderers = partInstance.GetComponentsInChildren<SkinnedMeshRenderer>();
			Debug.Log("SkinnedMeshRenderer数 = " + renderers.Length);

			for (int rendererIndex = 0; rendererIndex < renderers.Length; rendererIndex++)
			{
				SkinnedMeshRenderer renderer = renderers[rendererIndex];

				foreach (Transform bone in renderer.bones)
				{
					boneNames.Add(bone.name);
				}

				Debug.Log("SkinnedMeshRenderer No " + rendererIndex + "マテリアル数 = " + renderer.sharedMesh.subMeshCount);

				for (int subMesh = 0; subMesh < renderer.sharedMesh.subMeshCount; subMesh++)
				{
					Material material = renderer.sharedMaterials[subMesh];

					// 同じマテリアルはまとめる
					int materialIndex = 0;
					// Reference search; with no match the loop ends at materials.Count, which is
					// then the index of the new material and its group. Example: two stored
					// materials and a new third one end the loop at 2, and the new group is
					// appended at index 2.
					for (; materialIndex < materials.Count; materialIndex++)
					{
						if (materials[materialIndex] == material)
						{
							Debug.Log("重複");
							break;
						}
					}

					if (materialIndex == materials.Count)
					{
						materials.Add(material);
						combineGroups.Add(new List<CombineInstance>());
					}

					CombineInstance combine = new CombineInstance();
					combine.subMeshIndex = subMesh;
					combine.mesh = renderer.sharedMesh;
					combineGroups[materialIndex].Add(combine);

					// ベースモデルから同名のボーンを探す
					foreach (string boneName in boneNames)
					{
						foreach (Transform baseTransform in baseTransforms)
						{
							if (baseTransform.name == boneName)
							{
								bones.Add(baseTransform);
								break;
							}
						}
					}
				}

				Debug.Log("SkinnedMeshRenderer No " + rendererIndex + "ボーン数 = " + boneNames.Count);
				// Cleared per renderer so the name list only ever holds the current renderer's
				// bones.
				boneNames.Clear();
			}

			Object.DestroyImmediate(partInstance);
		}

		SkinnedMeshRenderer baseRenderer = baseObject.GetComponent<SkinnedMeshRenderer>();

		// マテリアルごとにメッシュを結合
		Mesh[] groupMeshes = new Mesh[materials.Count];
		CombineInstance[] groupCombines = new CombineInstance[materials.Count];
		for (int i = 0; i < materials.Count; i++)
		{
			groupMeshes[i] = new Mesh();
			// mergeSubMeshes true collapses the group into one submesh; useMatrices false keeps
			// vertices as authored, ignoring transforms.
			groupMeshes[i].CombineMeshes(combineGroups[i].ToArray(), true, false);

			groupCombines[i] = default(CombineInstance);
			groupCombines[i].mesh = groupMeshes[i];
			groupCombines[i].subMeshIndex = 0;
		}

		baseRenderer.sharedMesh = new Mesh();
		// mergeSubMeshes false keeps one submesh per group, in the same order as the materials
		// array assigned below.
		baseRenderer.sharedMesh.CombineMeshes(groupCombines, false, false);
		baseRenderer.bones = bones.ToArray();
		baseRenderer.materials = materials.ToArray();

		Debug.Log("総ボーン数 = " + baseRenderer.bones.Length);
		Debug.Log("総ポリゴン数 = " + baseRenderer.sharedMesh.triangles.Length / 3);

		// 一時メッシュの破棄
		foreach (Mesh mesh in groupMeshes)
		{
			mesh.Clear();
			Object.DestroyImmediate(mesh);
		}

		return baseObject;
	}
}
