/*
 * Common base for match screens, giving coroutine setup, back handling and the owning scene.
 */
using UnityEngine;
using System.Collections;

public abstract class MatchViewBase : MonoBehaviour
{
	public abstract IEnumerator Setup();

	public abstract void Back();

	public SpecialMatchScene scene { get; set; }
}
