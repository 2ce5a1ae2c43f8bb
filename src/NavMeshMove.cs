/*
 * Moves a character with a Unity NavMeshAgent on the parent's object. Init adds the agent if it is
 * missing. It sets no obstacle avoidance, very high turn and acceleration rates and zero stopping
 * distance, then widens the capsule collider to match the agent. NAV_MESH_AGENT applies the same
 * settings if it has to fetch the agent itself. Moving and stopping only act while the agent is
 * enabled and on the navmesh.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshMove : BaseMove
{
	private NavMeshAgent m_NavMeshAgent;
	private CapsuleCollider m_Collider;

	public NavMeshMove()
	{ 
	}

	/// <summary>
	/// Looks the agent up lazily, so calls made before Init still find an agent that already exists
	/// on the object.
	/// </summary>
	public NavMeshAgent NAV_MESH_AGENT
	{
		get
		{
			if(m_NavMeshAgent == null)
			{
				m_NavMeshAgent = Parent.SelfObject.GetComponent<NavMeshAgent>();
				if(m_NavMeshAgent != null)
				{
					m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
					m_NavMeshAgent.autoBraking = true;
					m_NavMeshAgent.angularSpeed = 1000.0f;
					m_NavMeshAgent.acceleration = 1000.0f;
					m_NavMeshAgent.stoppingDistance = 0f;
				}
			}
			return m_NavMeshAgent;
		}
	}

	public override void Init()
	{
		// NGUITools.AddMissingComponent returns the existing agent or adds a new one.
		NavMeshAgent meshAgent = NGUITools.AddMissingComponent<NavMeshAgent>(Parent.SelfObject);
		m_NavMeshAgent = meshAgent;
		float radius = 0.0f;
		if(m_NavMeshAgent != null)
		{
			m_NavMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
			m_NavMeshAgent.autoBraking = true;
			m_NavMeshAgent.angularSpeed = 1000.0f;
			m_NavMeshAgent.acceleration = 1000.0f;
			m_NavMeshAgent.stoppingDistance = 0f;
			radius = m_NavMeshAgent.radius;
		}
		m_Collider = Parent.SelfObject.GetComponent<CapsuleCollider>();
		if(m_Collider != null && radius > 0.0f)
		{
			// Example: an agent radius of 0.5 gives a collider radius of 0.6. A zero radius leaves
			// the collider unchanged.
			m_Collider.radius = radius * 1.2f; // 충돌 대신 에이전트 범위를 키워주도록 한다.
		}
	}

	public override eMovingType MovingType()
	{
		return eMovingType.NAV_MESH_TYPE;
	}

	public override float GetSpeed()
	{
		return NAV_MESH_AGENT.speed;
	}

	public override void SetSpeed(float fSpeed)
	{
		NAV_MESH_AGENT.speed = fSpeed;
	}

	public override void Warp(Vector3 position)
	{
		// Warp fails when the point cannot be placed on the navmesh. The fallback writes
		// localPosition, which equals the world position only when the object has no offset
		// parent.
		if(NAV_MESH_AGENT.Warp(position) == false)
		{
			if(NAV_MESH_AGENT.gameObject != null)
			{
				NAV_MESH_AGENT.transform.localPosition = position;
			}
		}
	}

	public override void MoveTo(Vector3 position)
	{
		if(this.NAV_MESH_AGENT.isActiveAndEnabled && NAV_MESH_AGENT.isOnNavMesh)
		{
			NAV_MESH_AGENT.isStopped = false;
			NAV_MESH_AGENT.SetDestination(position);
		}
	}

	public override void Stop()
	{
		if(this.NAV_MESH_AGENT.isActiveAndEnabled && NAV_MESH_AGENT.isOnNavMesh)
		{
			NAV_MESH_AGENT.isStopped = true;
		}
	}

	/// <summary>
	/// Counts as moving while a path is still being computed or one exists, even when the agent is
	/// stopped.
	/// </summary>
	public override bool IsMoving()
	{
		if(NAV_MESH_AGENT.pathPending == false)
		{
			if(NAV_MESH_AGENT.hasPath == false)
			{
				return false;
			}
		}

		return true;
	}

	public override float GetRadius()
	{
		return NAV_MESH_AGENT.radius;
	}

	public override Vector3 GetMovePoint(Vector3 movePosition)
	{
		return Vector3.zero;
	}

	public override void MoveActive(bool bMove)
	{
		if(NAV_MESH_AGENT != null)
		{
			NAV_MESH_AGENT.enabled = bMove;
		}
		if(m_Collider != null)
		{
			m_Collider.enabled = bMove;
		}
	}

	/// <summary>
	/// remainingDistance is infinite when it is not yet known. That case and a disabled agent both
	/// report 0.
	/// </summary>
	public override float GetRemainingDistance()
	{
		if(NAV_MESH_AGENT != null && NAV_MESH_AGENT.isActiveAndEnabled)
		{
			if(float.IsInfinity(NAV_MESH_AGENT.remainingDistance))
			{
				return 0.0f;
			}
			return NAV_MESH_AGENT.remainingDistance;
		}
		return 0.0f;
	}

	public override bool IsON()
	{
		if(NAV_MESH_AGENT == null)
		{
			return false;
		}
		return NAV_MESH_AGENT.isOnNavMesh;
	}

	public override void SetAreaMask(int mask)
	{
		if(NAV_MESH_AGENT == null) return;
		NAV_MESH_AGENT.areaMask = mask;
	}

	/// <summary>
	/// Example: areaMask 15 (1111) with mask 4 (0100) leaves 11 (1011); bits already off stay off.
	/// </summary>
	public override void SetIgnoreAreaMask(int mask)
	{
		int nMask = NAV_MESH_AGENT.areaMask;
		nMask &= ~mask; // mask가 켜진 비트 앞에다가 NOT 마스킹을 건다. 결국 mask 번호가 켜진 비트만 0으로 껴진 채로 나머지 비트는 1이 되는채로 그대로 들어간다.
		NAV_MESH_AGENT.areaMask = nMask;
	}

	public override int GetAreaMask()
	{
		return NAV_MESH_AGENT.areaMask;
	}
}
