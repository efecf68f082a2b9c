/*
 * Picks one city index per install and binds it under InjectType ids, together with that city's
 * list of stand prefabs. It then registers the stand factory, the difficulty manager, and the
 * non-lazy spawner, game, input and particle managers. The index is computed once and reused for
 * both bindings, so every consumer of CITY_INDEX and STANDS sees the same city.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

// Main game installer, includes all manager scripts and logics.
public class GameInstaller : MonoInstaller<GameInstaller>
{
    [SerializeField]
    private GameObject m_ParticleManager = null;
    [SerializeField]
    private GameObject m_StandSpawner = null;

    [Header("Test")]
    [SerializeField]
    private int m_TestCity;
    [SerializeField]
    private List<GameObject> m_Stands1 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_Stands2 = new List<GameObject>();
    [SerializeField]
    private List<GameObject> m_Stands3 = new List<GameObject>();

    /// <summary>
    /// Ids passed to Inject(Id = ...) to pick out the city index and the stand list among other int
    /// and list bindings.
    /// </summary>
    public enum InjectType{
        STANDS,
        CITY_INDEX
    }
    
    public override void InstallBindings()
    {
        int cityIndex = GetCityIndex();
        var listOfStands = GetCityStandsForIndex(cityIndex);

        this.Container
            .Bind<int>()
            .WithId(InjectType.CITY_INDEX)
            .FromInstance(cityIndex);

        this.Container
            .Bind<List<GameObject>>()
            .WithId(InjectType.STANDS)
            .FromInstance(listOfStands);
        
        Container.Bind<DifficultyManager>().AsSingle();

        //Stand Things
        Container.BindFactory<bool, Stand, Stand.Factory>().FromFactory<StandFactory>();
        // NonLazy makes the container create this object at startup, even if nothing requests it.
        Container.BindInterfacesAndSelfTo<StandSpawner>()
            .FromComponentInNewPrefab(m_StandSpawner)
            .AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<GameManager>()
            .FromNewComponentOnNewGameObject()
            .AsSingle()
            .NonLazy();
        
        Container.Bind<InputManager>()
            .FromNewComponentOnNewGameObject()
            .AsSingle()
            .NonLazy();

        Container.BindInterfacesAndSelfTo<ParticlesManager>()
            .FromComponentInNewPrefab(m_ParticleManager)
            .AsSingle()
            .NonLazy();
    }

    private int GetCityIndex() {
        int totalCity = 3;
        // In the editor, a valid m_TestCity (0 to 2) forces the city. In any other case
        // Random.Range with int bounds gives 0, 1 or 2, because the upper bound is excluded.
        // Example: m_TestCity 5 in the editor falls through to the random pick.
        if(Application.isEditor && 0 <= m_TestCity && m_TestCity < totalCity) {
            return m_TestCity;
        } else {
            return Random.Range(0,totalCity);
        }
        
    }

    private List<GameObject> GetCityStandsForIndex(int cityIndex) {
        switch (cityIndex)
        {
            case 0:
                return m_Stands1;
            case 1:
                return m_Stands2;
            case 2:
                return m_Stands3;
            default:
                return m_Stands1;
        }
    }
}
