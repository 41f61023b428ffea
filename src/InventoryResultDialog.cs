/*
 * Shows a result message. On OK or back it plays the position tween and invokes the callback given
 * to Setup, and Setup registers it with the scene when one is given.
 */
using System;
using UnityEngine;
using Inventory;

public class InventoryResultDialog : MonoBehaviour
{
	[SerializeField]
	private TweenPosition TwPos;

	[SerializeField]
	private UILabel Message;

	private System.Action BackListCallback;

	private InventoryScene InventoryScene;
	
	public void Setup(string _text, InventoryScene scene, System.Action _backListCallback)
	{
		this.Message.text    = _text;
		this.BackListCallback = _backListCallback;
		this.InventoryScene = scene;
		
		if (null != this.InventoryScene)
		{
			this.InventoryScene.SetupOpenObject(this.gameObject);
		}
	}
	
	public void OnClickOK()
	{
		this.TwPos.Play();
		// No null check is made here, so Setup must have received a non-null callback.
		this.BackListCallback();
	}

	public void Destroy()
	{
		UnityEngine.Object.Destroy(this.gameObject);
	}

    public bool OnBack()
    {
		this.OnClickOK();
		return true;
    }
}
