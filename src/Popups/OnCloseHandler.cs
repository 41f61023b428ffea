/*
 * Delegate type taking one bool, isPositive, and returning nothing.
 */
using UnityEngine;

namespace Popups {
	public delegate void OnCloseHandler( bool isPositive );
}
