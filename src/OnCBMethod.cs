/// <summary>
/// Called when a sent packet is answered (or a connection is made), with the answer's body.
/// </summary>
public delegate void OnCBMethod(object recvBody);
