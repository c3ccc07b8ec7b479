/// <summary>
/// Two enter modes; Normal is zero and so the default.
/// </summary>
public enum eManageEnterMode
{
	Normal,
	FromHire,
}
