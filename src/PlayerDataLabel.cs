using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// This script talks to the game manager in order to update the text of the UI elemnt it's added to, to have the desired data
/// It updates whenever any player data changes, subscribing to an event from the game manager. THe player data this talks to
/// are the bolt and coin counts and the counts of the player's cars, helmets and arenas.
/// This is important for keeping labels up to date since the player can earn bolts anywhere.
/// </summary>
[RequireComponent (typeof (Text))]
public class PlayerDataLabel : MonoBehaviour 
{
	/// <summary>
	/// The values are serialized by index, so reordering them changes what existing labels show.
	/// </summary>
	private enum DataType
	{
		Coins = 0,
		Bolts,
		PlayerCars,
		PlayerHelmets,
        PlayerArenas
	};

	[SerializeField] private DataType _dataType;
	private int _currentAmount;

    #region unity functions
	//right off the bat, we want to show the proper data, and subscribe to player data change events
	protected virtual void OnEnable()
	{
		SubscribeToPlayerData(true);
		Refresh();
	}

	protected virtual void OnDisable()
	{
		SubscribeToPlayerData(false);
	}

	protected virtual void OnDestroy()
	{
		SubscribeToPlayerData(false);
	}

    #endregion

    #region protected methods
	//updates the text component to reflect the data this is pulling from the game manager
	protected virtual void Refresh()
	{
		Text label = GetComponent<Text>();
		label.text = Getcount().ToString();
	}

    //subscribes to any player data change event from the game manager so this functions properly
	protected virtual void SubscribeToPlayerData(bool subscribe)
	{
		GameManager gm = GameManager.Instance;
		if(gm != null)
		{
			gm.OnPlayerDataChange -= Refresh;	
			if(subscribe)
			{
				gm.OnPlayerDataChange += Refresh;	
			}
		}
	}

    //Pulls the data from the game manager based on which data type this pair is subscribed to
	protected int Getcount()
	{
		GameManager gm = GameManager.Instance;
		switch(_dataType)
		{
			case DataType.Bolts:
				return gm.GetBoltsCount();
			case DataType.Coins:
				return gm.GetCoinsCount();
			case DataType.PlayerCars:
                return gm.GetPlayersCarCount();
            case DataType.PlayerArenas:
                return gm.GetPlayersArenaCount();
            case DataType.PlayerHelmets:
				return gm.GetPlayersHelmetCount();
			default:
				return -1;
		}
	}

    #endregion

	protected IEnumerator CountDownRoutine()
	{
		yield return null;
	}
}
