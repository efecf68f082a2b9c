/*
 * Serializable holder for one game-services option, true by default.
 */
using VoxelBusters.NativePlugins;
using System;

namespace TalroRex.GameServices {

	[Serializable]
	public class GameServicesSettings {
		public bool authenticateAtAppLaunch = true;
	}
}
