/// <summary>
/// One game message kept by sequence number and type; the type NONE marks an empty or cleared
/// instance.
/// </summary>
public class GamePacketData
{
    public uint SequenceNum;
    public eTCP_MessageType MessageType;
    public string MessageData;

    public GamePacketData()
    {
    }

    public bool IsEmpty
    {
        get
        {
            return eTCP_MessageType.NONE == MessageType;
        }
    }

    public void Clear()
    {
        SequenceNum = 0u;
        MessageType = eTCP_MessageType.NONE;
        MessageData = string.Empty;
    }
}
