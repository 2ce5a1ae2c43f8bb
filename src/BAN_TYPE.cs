/// <summary>Whom an operation command's ban reaches (the BAN_TYPE field of the command).</summary>
public enum BAN_TYPE
{
	BAN_TYPE_NONE = 0,
	BAN_TYPE_USER,
	BAN_TYPE_ALL,
}
