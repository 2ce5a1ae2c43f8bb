// Stand-in for uLink (uLink.MonoBehaviour, uLink.NetworkView): a behaviour that knows the network
// view and P2P component of its object, and the view through which RPCs go to the view with the
// same id in another process.
using System.Linq;

namespace uLink
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        /// <summary>The NetworkView on this object (null when it has none).</summary>
        public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
        /// <summary>The NetworkP2P on this object (null when it has none).</summary>
        public NetworkP2P networkP2P { get { return GetComponent<NetworkP2P>(); } }
    }

    public class NetworkView : MonoBehaviour
    {
        /// <summary>The id that pairs this view with its twin in the other processes.</summary>
        public NetworkViewID viewID { get; internal set; }
        /// <summary>The player that owns the view: views made by a scene or given their id by hand belong to the server.</summary>
        internal NetworkPlayer owner = new NetworkPlayer(0);

        /// <summary>Calls the [RPC] method <paramref name="rpcName"/> on the twin of this view (RPCMode.Server: in the server's process).</summary>
        public void RPC(string rpcName, RPCMode mode, params object[] args)
        {
            Network.SendRpc(viewID, rpcName, new NetworkPlayer(0), args);
        }

        /// <summary>Calls the [RPC] method <paramref name="rpcName"/> on the twin of this view in the target's process.</summary>
        public void RPC(string rpcName, NetworkPlayer target, params object[] args)
        {
            Network.SendRpc(viewID, rpcName, target, args);
        }

        public void RPC<T>(string rpcName, RPCMode mode, T arg)
        {
            RPC(rpcName, mode, new object[] { arg });
        }

        public static NetworkView[] FindByOwner(NetworkPlayer owner)
        {
            return UnityEngine.Object.FindObjectsOfType<NetworkView>().Where(v => v.owner.Equals(owner)).ToArray();
        }

        internal static NetworkView Find(int viewId)
        {
            return UnityEngine.Object.FindObjectsOfType<NetworkView>().FirstOrDefault(v => v.viewID.id == viewId);
        }
    }
}
