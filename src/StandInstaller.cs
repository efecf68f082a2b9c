/*
 * Zenject installer whose InstallBindings registers no bindings.
 */
using UnityEngine;
using Zenject;

public class StandInstaller : MonoInstaller<StandInstaller>
{
    public override void InstallBindings() {
        
    }
}
