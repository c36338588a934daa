// Stand-in for the node pool and the information packet listener of the players' RPC library
// (MvdsRpc). Players announce themselves with information packets; here the listener reads the
// players folder (Player.cs) every two seconds and reports each player found there as a packet.
// The pool keeps one NodeInfo per MAC; the objects it hands out stay the ones it updates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace MvdsRpc
{
    /// <summary>What a player tells in one information packet.</summary>
    public class InformationPacket
    {
        internal readonly NodeInfo Node;

        internal InformationPacket(NodeInfo node)
        {
            Node = node;
        }
    }

    public class InformationPacketEventArgs : EventArgs
    {
        public InformationPacket InformationPacketData { get; private set; }

        internal InformationPacketEventArgs(InformationPacket packet)
        {
            InformationPacketData = packet;
        }
    }

    public enum InformationPacketListenerResult
    {
        Success,
    }

    public class InformationPacketListener
    {
        internal const int IntervalMs = 2000;
        private Timer timer;
        private int listening;

        /// <summary>Raised on the listener's thread, once per player and packet.</summary>
        public event EventHandler<InformationPacketEventArgs> informationPacketReceiveEvent;

        internal void StartListen()
        {
            timer = new Timer(state => Receive(), null, 0, IntervalMs);
        }

        private void Receive()
        {
            // A slow round is not overlapped by the next one.
            if (Interlocked.Exchange(ref listening, 1) == 1)
            {
                return;
            }
            try
            {
                foreach (Player player in Player.All())
                {
                    var handler = informationPacketReceiveEvent;
                    if (handler != null)
                    {
                        handler(this, new InformationPacketEventArgs(new InformationPacket(player.Describe())));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("MvdsRpc: reading the players failed: " + ex.Message);
            }
            finally
            {
                listening = 0;
            }
        }

        public void StopListen()
        {
            if (timer != null)
            {
                timer.Dispose();
            }
        }
    }

    public static class InformationPacketListenerFactory
    {
        public static InformationPacketListenerResult CreateStartedListener(out InformationPacketListener listener)
        {
            listener = new InformationPacketListener();
            listener.StartListen();
            return InformationPacketListenerResult.Success;
        }
    }

    /// <summary>The players known by MAC. Enumerating gives a snapshot, so it is safe while packets come in.</summary>
    public class NodeInfoCollection : IEnumerable<NodeInfo>
    {
        private class Entry
        {
            internal NodeInfo Node;
            internal DateTime LastHeard;
            /// <summary>Handed out by UpdateItem(NodeInfo, ...), so kept when its player falls silent.</summary>
            internal bool Held;
        }

        private const NodeInfoRecordFlags PacketFields = NodeInfoRecordFlags.Type | NodeInfoRecordFlags.Model
            | NodeInfoRecordFlags.Address | NodeInfoRecordFlags.Firmware;
        private readonly List<Entry> entries = new List<Entry>();
        private Timer service;

        public NodeInfoCollection()
        {
        }

        /// <summary>
        /// Every interval, forgets the players not heard from for three packet rounds; for those a
        /// caller holds, the play state becomes unknown instead.
        /// </summary>
        public void StartBackgroundService(int intervalMs)
        {
            service = new Timer(state => Expire(), null, intervalMs, intervalMs);
        }

        private void Expire()
        {
            DateTime limit = DateTime.Now.AddMilliseconds(-3 * InformationPacketListener.IntervalMs);
            lock (entries)
            {
                foreach (Entry entry in entries.Where(e => e.Held && e.LastHeard < limit))
                {
                    entry.Node.AvStatus = AvStatusId.Unknown;
                }
                entries.RemoveAll(entry => !entry.Held && entry.LastHeard < limit);
            }
        }

        private Entry Find(MacAddress mac)
        {
            return entries.FirstOrDefault(entry => entry.Node.MacAddr.Equals(mac));
        }

        /// <summary>Copies the given fields into the pooled node of the MAC and returns it; adds the item itself when new.</summary>
        public NodeInfo UpdateItem(NodeInfo item, NodeInfoRecordFlags fields, bool addIfMissing)
        {
            lock (entries)
            {
                Entry entry = Find(item.MacAddr);
                if (entry != null)
                {
                    entry.Node.UpdateFrom(item, fields);
                    entry.Held = true;
                    return entry.Node;
                }
                if (!addIfMissing)
                {
                    return null;
                }
                entries.Add(new Entry { Node = item, LastHeard = DateTime.MinValue, Held = true });
                return item;
            }
        }

        public void UpdateItem(InformationPacket packet)
        {
            lock (entries)
            {
                Entry entry = Find(packet.Node.MacAddr);
                if (entry == null)
                {
                    entries.Add(new Entry { Node = packet.Node, LastHeard = DateTime.Now });
                    return;
                }
                entry.Node.UpdateFrom(packet.Node, PacketFields);
                // A login stays valid while the player's password is unchanged; a new password
                // asks for a login again.
                if (packet.Node.AuthStatus == AuthStatus.Unchanged || entry.Node.AuthStatus == AuthStatus.Unchanged)
                {
                    entry.Node.AuthStatus = packet.Node.AuthStatus;
                }
                entry.LastHeard = DateTime.Now;
            }
        }

        /// <summary>For GetNodeList.UpdateNodeInformationEvent: adds or updates each node reported.</summary>
        public void GetNodeList_Callback(object sender, SxRpc.UpdateNodeInformationEventArgs e)
        {
            foreach (NodeInfo node in e.NodeInfoArr)
            {
                UpdateItem(node, e.RecordFlags, true);
            }
        }

        public IEnumerator<NodeInfo> GetEnumerator()
        {
            lock (entries)
            {
                return entries.Select(entry => entry.Node).ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
