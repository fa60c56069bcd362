using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buttons of a shop popup: its children Item1, Item2, ... in that order.
/// </summary>
public class PopupButtons : Entity {
	public List<EPButton> buttons = new List<EPButton>();

	public void Init() {
		buttons = new List<EPButton>();
		for (int i = 1; transform.Find("Item" + i) != null; i++) {
			buttons.Add(transform.Find("Item" + i).GetComponent<EPButton>());
		}
	}
}
