/// <summary>
/// Holds a finish reply's message id and status, filled by reflection.
/// </summary>
public class KGData_Message_FinishResult : JSonDeserializableObject<KGData_Message_FinishResult>
{
    public KGData_Message_FinishResult() { }

    public string messageId { get; private set; }
    public int status { get; private set; }
}
