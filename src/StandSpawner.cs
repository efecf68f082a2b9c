/*
 * Keeps three stands in play: the current one the stick starts from, the next target, and a
 * pending one spawned one screen width further out. Each score or perfect shifts these roles
 * along. The current stand is sent away and a fresh pending stand is spawned.
 */
using DG.Tweening;
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class StandSpawner : DisposableMonoBehaviour
{
	#region INJECT METHODS
	[Inject(Id = "stand_spawn_neareast")]
	private Transform m_Nearest;
	[Inject(Id = "stand_spawn_farthest")]
	private Transform m_Farthest;
	#endregion

	private Stand m_CurrentStand;
	public Stand CurrentStand { get => m_CurrentStand; private set { } }

	private Stand m_NextStand;
	public Stand NextStand { get => m_NextStand; private set { } }

	private Stand m_PendingStand;
	public Stand PendingStand { get => m_PendingStand; private set { } }

	private float m_ScreenWidth;

	private Stand.Factory m_StandFactory;
	private SignalBus m_SignalBus;

	#region INIT METHODS
	[Inject]
	private void Init(Stand.Factory standFactory, SignalBus signalBus)
	{
		m_StandFactory = standFactory;
		m_SignalBus = signalBus;
	}
	#endregion
	
	private void Start()
	{
		// View width in world units. With aspect 0.5 and orthographic size 5, it is 5.
		m_ScreenWidth = 2f * Camera.main.aspect * Camera.main.orthographicSize;

		m_CurrentStand = SpawnStand(0f, true);
		m_CurrentStand.MoveToStart(false);

		m_NextStand = SpawnStand(0f, false);
		m_PendingStand = SpawnStand(m_ScreenWidth, false);

		m_SignalBus.GetStream<ScoreSignal>().Subscribe(x => MoveStands()).AddTo(m_CompositeDisposable);
		m_SignalBus.GetStream<PerfectScoreSignal>().Subscribe(x => MoveStands()).AddTo(m_CompositeDisposable);
	}

	public Stand SpawnStand(float distance, bool firstStand)
	{
		// x lies between the nearest and farthest markers, both shifted by distance. With markers
		// at 1 and 3 and a width of 5.6, a pending stand lands between 6.6 and 8.6.
		var x = UnityEngine.Random.Range(m_Nearest.position.x + distance, m_Farthest.position.x + distance);
		var pos = new Vector3(x, m_Nearest.position.y, m_Nearest.position.z);
		var stand = m_StandFactory.Create(firstStand);
		stand.RootTransform.position = pos;
		stand.RootTransform.parent = transform;
		return stand;
	}

	public void MoveStands()
	{
		// The moves go to the old references before the roles rotate, so each stand gets the move
		// for the role it is leaving.
		m_CurrentStand.MoveToDestroy();

		m_NextStand.MoveToStart(true);

		m_PendingStand.MoveDistance(m_ScreenWidth);

		m_CurrentStand = m_NextStand;
		m_NextStand = m_PendingStand;
		m_PendingStand = SpawnStand(m_ScreenWidth, false);
	}

}
