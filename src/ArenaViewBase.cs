/*
 * Contract for arena screens: ArenaScene sets scene, runs Setup, then calls OnOpened, Close and
 * Back.
 */
using System.Collections;
using UnityEngine;

public abstract class ArenaViewBase : MonoBehaviour
{
	public ArenaScene scene { get; set; }

	public abstract IEnumerator Setup();

	public virtual void Close() { }
	
	public virtual void OnOpened() { }

	public abstract void Back();
}
