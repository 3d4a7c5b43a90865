/*
 * Transfer code response holding the issued code and its expiry, which is kept as a string.
 */
using UnityEngine;
using System;

[Serializable]
public class HpResponseIssueTransferCode
{
	public string	linkCode;
	public string	expiresAt;
}
