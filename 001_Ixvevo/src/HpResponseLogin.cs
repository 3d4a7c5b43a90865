/*
 * Login response fields: the access token with its type and expiresIn, plus the secret and
 * algorithm strings.
 */
using System;
using BestHTTP;

[Serializable]
public class HpResponseLogin
{
	public	int		expiresIn;
	public	string	accessToken = string.Empty;
	public	string	tokenType = string.Empty;
	public	string	secret = string.Empty;
	public	string	algorithm = string.Empty;
}
