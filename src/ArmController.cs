/*
 * Switches a boss arm's gun, moving arm and saw on or off together, and skips any of the three
 * that is unassigned.
 */
using UnityEngine;

public class ArmController : MonoBehaviour
{
    public GameObject Gun;
    public GameObject Arm;
    public GameObject Saw;

    // Use this for initialization
    void Start ()
    {
		
	}

    public void ToggleArmMechanics(bool toggle)
    {
        if (Gun != null)
        {
            Gun.GetComponent<robotBossGun>().ToggleShooting(toggle);
        }
        if (Arm != null)
        {
            Arm.GetComponent<RobotBossMovingArm>().ToggleMoving(toggle);
        }
        // The saw must also carry a RobotBossSawblade component before it is toggled.
        if (Saw != null && Saw.GetComponent<RobotBossSawblade>())
        {
            Saw.GetComponent<RobotBossSawblade>().ToggleMoving(toggle);
        }
    }
}
