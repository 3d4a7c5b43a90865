/*
 * Item drama events link an itemId to a required item count and a dialog message format. The event
 * list starts non-null.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

[Serializable]
public class HpResponseItemDramaEvents{

	public List<HpItemDramaEvent> itemDramaEvents = new List<HpItemDramaEvent>();


}

[Serializable]
public class HpItemDramaEvent{

	public int id = 0;
	public int itemId = 0;
	public int requiringItemCount = 0;
	public string releaseDialogMessageFormat = string.Empty;


}
