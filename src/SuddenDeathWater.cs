using UnityEngine;

public class SuddenDeathWater : MonoBehaviour
{
	public enum WaterType
	{
	}
}
