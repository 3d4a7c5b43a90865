/// <summary>
/// Response wrapper holding one user data object, which stays null until assigned.
/// </summary>
public class HpResponseRecovery
{
	public HpResponseRecoveryUserData user;
}
