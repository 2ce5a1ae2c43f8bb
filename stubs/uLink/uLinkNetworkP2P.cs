// Stand-in for uLink (uLinkNetworkP2P): the P2P component that scripts add to an object; it
// listens on listenPort once that is set.

public class uLinkNetworkP2P : uLink.NetworkP2P
{
}
