/*
 * Inspector data: a stadium pool type and an ordered mission template array.
 */
using UnityEngine;

public class MissionOrderer : MonoBehaviour
{

	public Serializer.MissionPoolType StadiumType;

	public MissionTemplate[] MissionOrder;
	
}
