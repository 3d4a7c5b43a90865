/*
 * Item list response. Each entry starts with id 0, itemId -1, quantity 0 and endAt 0 until data is
 * filled in.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HpResponseItem
{
	public	List<HpResponseItemSub>	items = new List<HpResponseItemSub>();
}

[Serializable]
public class HpResponseItemSub
{
	public	ulong	id = 0;
	public	int		itemId = -1;
	public	int		quantity = 0;
	public	long	endAt = 0;
}
