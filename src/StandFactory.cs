/*
 * Instantiates stand prefabs through the DI container, so new objects receive injection, and
 * returns the Stand found in the instance's children.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class StandFactory : IFactory<bool, Stand>
{
	#region INJECT METHODS
	[Inject(Id = GameInstaller.InjectType.STANDS)]
	private List<GameObject> m_Stands = new List<GameObject>();
	#endregion

	private DiContainer m_Container;
	private DifficultyManager m_DifficultyManager;

	public StandFactory(DiContainer container, DifficultyManager difficultyManager)
	{
		m_Container = container;
		m_DifficultyManager = difficultyManager;
	}

	public Stand Create(bool firstStand)
	{
		if (m_Stands.Count > 0)
		{
			var index = 0;
            if (firstStand)
            {
				// The first stand uses the fourth prefab, or the last one when fewer than four
				// exist. Later stands take their index from the difficulty manager.
				if (m_Stands.Count >= 4)
				{
					index = 3;
				}
				else
				{
					index = m_Stands.Count - 1;
				}
			}
			else 
			{
				index = m_DifficultyManager.GetCurrentStandIndex();
			}

			var instance = m_Container.InstantiatePrefab(m_Stands[index]);
			var stand = instance.GetComponentInChildren<Stand>();
			return stand;
		}
		else
		{
			// An empty list yields null instead of a stand.
			Debug.LogError("Array of stands is empty!");
			return null;
		}
	}
}
