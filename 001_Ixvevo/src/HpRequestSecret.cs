/*
 * Serializable request body holding one string array field.
 */
using System;

[Serializable]
public class HpRequestSecret
{
	public string[] d;
}
