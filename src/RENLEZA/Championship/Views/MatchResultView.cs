/*
 * Result view whose initialize yields once and does nothing else; it always returns false on back.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

using RENLEZA.Championship.Competitions;

namespace RENLEZA.Championship.Views
{
	public sealed class MatchResultView : AbstractView
	{
		protected override IEnumerator	InternalInitialize()
		{
			yield return null;
		}


		//------------------
		// 戻り操作がされたら。
		public override bool OnBack()
		{
			return false;
		}
	}
}
