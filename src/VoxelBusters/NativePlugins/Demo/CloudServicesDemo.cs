/*
 * Declares an empty cloud services demo built on the disabled-feature demo.
 */
namespace VoxelBusters.NativePlugins.Demo
{
	using UnityEngine;

	public class CloudServicesDemo : NPDisabledFeatureDemo
	{

	}
}
