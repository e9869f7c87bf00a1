/*
 * Adds GetActive to ToggleGroup, which returns the first active toggle, or null when none is on.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public static class ToggleGroupExtension
{
	private static List<Toggle> m_Toggles = new List<Toggle>();

	public static Toggle GetActive(this ToggleGroup aGroup)
	{
		return aGroup.ActiveToggles().FirstOrDefault();
	}
}
