/*
 * Shows GameManager's today in three number selectors when the picker starts. SetDate writes the
 * chosen date back to today, and ResetDate sets it to the system date. Both then reload the Menu
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class DebugToolsDatePicker : MonoBehaviour {

	public DebugToolsNumberSelector day;

	public DebugToolsNumberSelector month;

	public DebugToolsNumberSelector year;


	void Start()
	{
		DateTime now = GameManager.Instance.today.Date;
		day.Value = now.Day;
		month.Value = now.Month;
		year.Value = now.Year;
	}

	void Update()
	{

	}

	public void SetDate()
	{
		// A day past the month's end, such as 31 February, is set to the month's last day.
		DateTime changedDate = new DateTime(year.Value, month.Value, Math.Min(day.Value, DateTime.DaysInMonth(year.Value, month.Value)));
		GameManager.Instance.today = changedDate;
		SceneManager.LoadScene("Menu");
	}

	public void ResetDate()
	{
		GameManager.Instance.today = DateTime.Today;
		day.Value = DateTime.Today.Day;
		month.Value = DateTime.Today.Month;
		year.Value = DateTime.Today.Year;
		SceneManager.LoadScene("Menu");
	}
}
