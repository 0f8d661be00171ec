// Stands in for Play services' NodeApi and Node: the one connected node is the paired watch.
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Gms.Common.Apis;

namespace Android.Gms.Wearable
{
    public interface INode
    {
        string Id { get; }

        string DisplayName { get; }

        bool IsNearby { get; }
    }

    public interface INodeApiGetConnectedNodesResult
    {
        Statuses Status { get; }

        IList<INode> Nodes { get; }
    }

    public class NodeApi : Java.Lang.Object
    {
        internal NodeApi()
        {
        }

        public Task<INodeApiGetConnectedNodesResult> GetConnectedNodesAsync(GoogleApiClient client)
        {
            var nodes = new List<INode> { new Node(PairedWatch.NodeId, PairedWatch.DisplayName, true) };
            return Task.FromResult<INodeApiGetConnectedNodesResult>(new Result(nodes));
        }

        private sealed class Node : Java.Lang.Object, INode
        {
            public Node(string id, string displayName, bool isNearby)
            {
                Id = id;
                DisplayName = displayName;
                IsNearby = isNearby;
            }

            public string Id { get; }

            public string DisplayName { get; }

            public bool IsNearby { get; }

            public override string ToString() => DisplayName + " (" + Id + ")";
        }

        private sealed class Result : INodeApiGetConnectedNodesResult
        {
            public Result(IList<INode> nodes)
            {
                Nodes = nodes;
            }

            public Statuses Status { get; } = new Statuses(0);

            public IList<INode> Nodes { get; }
        }
    }
}
