/*
 * Test entry point that waits one second, fades in if a fade manager exists, then starts the game
 * and runs the Flow.
 */
using RENLEZA.Championship.FinalResult;
using System.Collections;
using UnityEngine;

public class Test : MonoBehaviour
{
	[SerializeField]
    private Flow m_flow;

	private IEnumerator Start()
    {
		yield return new WaitForSeconds( 1f );
		if ( FadeManager.IsExists ) {
			FadeManager.Instance.FadeIn();
		}
		GameStateManager.Instance.StartGame( BeginFlow );
    }

	private void BeginFlow()
    {
		m_flow.Initialize();
		m_flow.BeginFlow();
    }
}
