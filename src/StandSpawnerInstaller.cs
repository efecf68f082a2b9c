/*
 * Installer that adds no bindings when the container runs it.
 */
using UnityEngine;
using Zenject;


public class StandSpawnerInstaller : MonoInstaller<StandSpawnerInstaller>
{
    public override void InstallBindings()
    {
        
    }
}
