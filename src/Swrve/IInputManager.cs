/*
 * Abstracts mouse button and pointer position queries, returning the position as a Unity Vector3.
 */
using UnityEngine;

namespace Swrve
{
	namespace Input
	{
		public interface IInputManager
		{
			bool GetMouseButtonUp(int buttonId);

			bool GetMouseButtonDown(int buttonId);

			Vector3 GetMousePosition();
		}
	}
}
