// Stand-in for uLink (uLinkNetworkView): the network view component that scripts add to an
// object, with its view id set by hand.

public class uLinkNetworkView : uLink.NetworkView
{
    /// <summary>Gives the view a fixed id, the same in every process, so RPCs find its twin.</summary>
    public void SetManualViewID(int manualViewID)
    {
        viewID = new uLink.NetworkViewID(manualViewID);
    }
}
