/*
 * Shows the device's current day of the month as two digits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DateLabel : MonoBehaviour
{
	void Start ()
	{
		Text localDateLabel = GetComponent<Text>();
		localDateLabel.text = System.DateTime.Now.ToString("dd"); 
	}
}
