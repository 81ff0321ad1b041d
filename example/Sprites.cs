using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sprites the AssetManager is given in the inspector, by the names the game asks for: the
/// thumbnails of every car, helmet and arena of the catalogue and the named button and prize
/// images. The art itself is a blank placeholder.
/// </summary>
static class Sprites
{
	static readonly string[] Named =
	{
		"prize_1", "prize_2", "prize_3", "prize_4", "prize_6", "prize_iap_4",
		"watch_ad", "like_us_fb", "button_quit_up", "button_quit_down", "tyre_blue", "tyre_red",
		// parts of cars, in both colours
		"laser_tank_turret_blue", "laser_tank_turret_red", "sawbike_saw_blue", "sawbike_saw_red",
		"mega_krampus_gun_blue", "mega_krampus_gun_red", "mega_krampus_top_blue", "mega_krampus_top_red", "mega_krampus_shield"
	};

	public static Sprite[] All()
	{
		List<string> names = new List<string>(Named);
		ResourceManager catalogue = Resources.Load<ResourceManager>("ResourceManager");
		foreach (ContentInfo car in catalogue.carContentArray)
		{
			names.Add(car.nameKey + "_blue_built");
			names.Add(car.nameKey + "_red_built");
		}
		foreach (ContentInfo helmet in catalogue.helmetContentArray)
		{
			names.Add("helmet" + helmet.id + "Blue");
			names.Add("helmet" + helmet.id + "Red");
		}
		foreach (ContentInfo level in catalogue.levelContentArray)
		{
			names.Add("level" + level.id);
		}
		List<Sprite> sprites = new List<Sprite>();
		foreach (string name in names)
		{
			sprites.Add(Resources.Load<Sprite>("Sprites/" + name));
		}
		return sprites.ToArray();
	}
}
