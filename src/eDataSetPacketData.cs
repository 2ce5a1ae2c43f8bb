/// <summary>
/// A single member at 0, which is also the default value.
/// </summary>
public enum eDataSetPacketData
{
	E_PACKET_DATA_REVIVAL,
}
