/*
 * Lists supported message orientations: Portrait is 0, Landscape 1, Both 2.
 */
using UnityEngine;

namespace Swrve
{
	namespace Messaging
	{
		public enum SwrveOrientation : int
		{
			Portrait, Landscape, Both
		}
	}
}
